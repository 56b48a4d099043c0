/*
 * Manages the standing character images of a story scene. It keeps one StoryStandingCGUI per
 * character variable, loads it from CharacterResourceDataModel on first use, and then moves,
 * tints, fades and removes it. Script-facing methods find the image whose GetCharacterVar equals
 * the given value and start coroutines that step once per fixed update. Appear, teleport and
 * disappear each wait until the image's isLock clears, hold the lock for the whole fade and then
 * release it, so effects on one image run one after another. Images marked as removing are
 * destroyed and dropped from characterList when their fade ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryStandingCGRootUI : MonoBehaviour {
    public GameObject leftPos;
    public GameObject rightPos;
    /// <summary>
    /// Local positions for each StoryScriptPosEnum slot. All share a Y of -300: the left slots run
    /// in X from -300 to -680, the right slots from 250 to 680, and the center is 0.
    /// </summary>
    public readonly Vector3 leftNearPosition = new Vector3(-300f, -300f, 0f);
    public readonly Vector3 leftPosition = new Vector3(-380f, -300f, 0f);
    public readonly Vector3 leftMorePosition = new Vector3(-450f, -300f, 0f);
    public readonly Vector3 leftFullPosition = new Vector3(-680f, -300f, 0f);

    public readonly Vector3 rightNearPosition = new Vector3(250f, -300, 0f);
    public readonly Vector3 rightPosition = new Vector3(330f, -300, 0f);
    public readonly Vector3 rightMorePosition = new Vector3(450f, -300f, 0f);
    public readonly Vector3 rightFullPosition = new Vector3(680f, -300f, 0f);

    public readonly Vector3 centerPosition = new Vector3(0f, -300f, 0f);


    List<StoryStandingCGUI> characterList;
    /// <summary>
    /// Multiplier on delta time for appear fades. At 7, alpha reaches 1 after about 1/7 second of
    /// accumulated time.
    /// </summary>
    const float _appearSpeed = 7f;

    void Awake() {
        characterList = new List<StoryStandingCGUI>();
    }

    /// <summary>
    /// Returns the existing image for charVar, or loads and registers a new one. It returns null
    /// only when the resource lookup gives null. SetCharacterVar runs in both cases, so an existing
    /// image receives the latest value.
    /// </summary>
    public GameObject AddStandingCG(StoryUI.CharacterVar charVar) {
        StoryStandingCGUI target = null;
        foreach (StoryStandingCGUI cg in characterList) {
            if (cg != null && cg.GetCharacterVar() == charVar) {
                target = cg;
                break;
            }
        }

        if (target == null) {
            var cgObj = CharacterResourceDataModel.instance.GetSpine(charVar.spriteResourceName);
            if (cgObj == null) {
                return null;
            }
            
            target = cgObj.GetComponent<StoryStandingCGUI>();
            // The new image is left inactive because both ProcessAppear overloads return at once
            // for an image that is already active.
            cgObj.SetActive(false);
            cgObj.transform.SetParent(transform, false);

            characterList.Add(target);
            
        }
        target.SetCharacterVar(charVar);

        return target.gameObject;
    }

    /// <summary>
    /// Sets full white on the image that matches charVar and 70% gray on every other image.
    /// </summary>
    public void HighlightCharacter(StoryUI.CharacterVar charVar) {
        foreach (StoryStandingCGUI cg in characterList) {
            if (cg != null && cg.GetCharacterVar() == charVar) {
                cg.SetColor(new Color(1f, 1f, 1f));
            }
            else {
                cg.SetColor(new Color(0.7f, 0.7f, 0.7f));
            }
        }
    }

    /// <summary>
    /// Unlisted values fall through to Vector3.zero, which is the local origin and not
    /// centerPosition at Y -300.
    /// </summary>
    Vector3 GetPositionByEnum(StoryScriptPosEnum e) {
        switch (e) {
            case StoryScriptPosEnum.CENTER:
                return centerPosition;
            case StoryScriptPosEnum.LEFT_NEAR:
                return leftNearPosition;
            case StoryScriptPosEnum.LEFT:
                return leftPosition;
            case StoryScriptPosEnum.LEFT_MORE:
                return leftMorePosition;
            case StoryScriptPosEnum.LEFT_FULL:
                return leftFullPosition;
            case StoryScriptPosEnum.RIGHT_NEAR:
                return rightNearPosition;
            case StoryScriptPosEnum.RIGHT:
                return rightPosition;
            case StoryScriptPosEnum.RIGHT_MORE:
                return rightMorePosition;
            case StoryScriptPosEnum.RIGHT_FULL:
                return rightFullPosition;
            default:
                break;
        }
        return Vector3.zero;
    }

    public void SetAnimation(StoryUI.CharacterVar charVar, string anim)
    {
        // Does nothing for a character that has no image yet.
        var target = characterList.Find(c => c != null && c.GetCharacterVar() == charVar);
        if (target == null)
            return;

        target.SetAnimation(anim);
    }

    /// <summary>
    /// Fades each active image in place, since from and to are the same position, without removing
    /// it. Inactive images are skipped.
    /// </summary>
    public void DisappearAll() {
        foreach (StoryStandingCGUI cg in characterList) {
            if (cg != null && cg.gameObject.activeSelf) {
                StartCoroutine(ProcessDisappear(cg, cg.GetPosition(), cg.GetPosition(), false));
            }
        }
    }

    /// <summary>
    /// Slides the image 200 units left or right while it fades, or fades it in place for any other
    /// direction. For example, from X 330 with LEFT the image ends at X 130.
    /// </summary>
    public void Disappear(StoryUI.CharacterVar charVar, StoryScriptDirectionEnum to) {
        var target = characterList.Find(c => c != null && c.GetCharacterVar() == charVar);
        if (target == null) {
            return;
        }

        Vector3 from = target.GetPosition();
        Vector3 toV;
        switch (to) {
            case StoryScriptDirectionEnum.LEFT:
                toV = from + new Vector3(-200f, 0f, 0f);
                break;
            case StoryScriptDirectionEnum.RIGHT:
                toV = from + new Vector3(200f, 0f, 0f);
                break;
            default:
                toV = from;
                break;
        }
        StartCoroutine(ProcessDisappear(target, from, toV, false));
    }

    /// <summary>
    /// Unlike DisappearAll, this includes inactive images and marks every one for removal.
    /// ProcessDisappear then destroys each one and takes it out of characterList.
    /// </summary>
    public void DisappearAllWithRemoving() {
        foreach (StoryStandingCGUI cg in characterList) {
            if (cg != null) {
                StartCoroutine(ProcessDisappear(cg, cg.GetPosition(), cg.GetPosition(), true));
            }
        }
    }
    /// <summary>
    /// Passes a Y offset given by the script to the matching image. Does nothing when no image
    /// matches.
    /// </summary>
    public void SetPositionYAdder(StoryUI.CharacterVar charVar, float y) {
        var target = characterList.Find(x => x.GetCharacterVar() == charVar);
        if (target == null) {
            return;
        }
        target.SetYAdderByScript(y);
    }


    /// <summary>
    /// With no entry direction, the image fades in at the target slot without sliding.
    /// </summary>
    public void SetPosition(StoryUI.CharacterVar charVar, StoryScriptPosEnum p2, StoryScriptDirectionEnum direction) {
        SetPosition(charVar, p2, direction, StoryScriptDirectionEnum.NONE);
    }
    /// <summary>
    /// Faces the image right by making its X scale negative, or left by making it positive, and
    /// keeps the scale magnitude. It then fades the image in at the slot for p2. Because
    /// ProcessAppear returns at once for an active image, calling this on a visible character
    /// changes only its facing and does not move it.
    /// </summary>
    public void SetPosition(StoryUI.CharacterVar charVar, StoryScriptPosEnum p2, StoryScriptDirectionEnum direction, StoryScriptDirectionEnum from) {
        StoryStandingCGUI target = null;
        foreach (StoryStandingCGUI cg in characterList) {
            if (cg != null && cg.GetCharacterVar() == charVar) {
                target = cg;
                break;
            }
        }

        if (target == null) {
            return;
        }

        if (direction == StoryScriptDirectionEnum.RIGHT) {
            var localScale = target.transform.localScale;
            localScale.x = -Mathf.Abs(localScale.x);
            target.transform.localScale = localScale;

        }
        else {
            var localScale = target.transform.localScale;
            localScale.x = Mathf.Abs(localScale.x);
            target.transform.localScale = localScale;
        }

        Vector3 to = GetPositionByEnum(p2);
        {
            Vector3 fromV;
            switch (from) {
                case StoryScriptDirectionEnum.LEFT:
                    // from names the side the image enters from. LEFT starts it 200 units left of
                    // the slot, so slot X -380 gives a start X of -580.
                    fromV = to + new Vector3(-200f,0f,0f);
                    break;
                case StoryScriptDirectionEnum.RIGHT:
                    fromV = to + new Vector3(200f, 0f, 0f);
                    break;
                default:
                    fromV = to;
                    break;
            }
            if(from != StoryScriptDirectionEnum.NONE)
            StartCoroutine(ProcessAppear(target, fromV,to));
            else
            StartCoroutine(ProcessAppear(target, to));
        }
    }

    /// <summary>
    /// Moves linearly using accumulated Time.deltaTime as the lerp factor, so the move lasts about
    /// one second. It neither waits for nor takes the image lock.
    /// </summary>
    IEnumerator ProcessMove(StoryStandingCGUI cg, Vector3 from, Vector3 to) {
        float cur = 0f;
        while (cur < 1f) {
            yield return new WaitForFixedUpdate();

            if (cg == null) {
                break;
            }

            cur += Time.deltaTime;
            Vector3 p = new Vector3();
            p.x = Mathf.Lerp(from.x, to.x, cur);
            p.y = Mathf.Lerp(from.y, to.y, cur);
            p.z = Mathf.Lerp(from.z, to.z, cur);
            cg.SetPosition(p);
        }
    }

    /// <summary>
    /// Fades out and back in at ten times delta time per step, with cur running from 0 to 2. Alpha
    /// falls as 1 - cur in the first half and rises as cur - 1 in the second. The image is placed
    /// at the to slot on each step of the second half.
    /// </summary>
    IEnumerator ProcessTeleport(StoryStandingCGUI cg, StoryScriptPosEnum fromEnum, StoryScriptPosEnum toEnum) {
        while (cg.isLock) {
            yield return new WaitForFixedUpdate();
        }

        cg.gameObject.SetActive(true);
        cg.Lock();
        Vector3 from = GetPositionByEnum(fromEnum);
        Vector3 to = GetPositionByEnum(toEnum);
        float cur = 0;
        while (cur < 2f) {
            yield return new WaitForFixedUpdate();

            if (cg == null) {
                break;
            }

            cur += Time.deltaTime * 10f;
            if (cur < 1f) {
                cg.SetAlpha(1f - cur);
            }
            else {
                cg.SetAlpha(cur - 1f);
                cg.SetPosition(to);
            }
        }
        cg.UnLock();
    }


    /// <summary>
    /// After waiting for the lock, places the image at to and raises alpha from 0 by _appearSpeed
    /// times delta time on each fixed step.
    /// </summary>
    IEnumerator ProcessAppear(StoryStandingCGUI cg, Vector3 to) {
        while (cg.isLock) {
            yield return new WaitForFixedUpdate();
        }

        if (cg.gameObject.activeSelf) {
            yield break;
        }

        cg.gameObject.SetActive(true);
        cg.SetPosition(to);
        cg.Lock();
        float cur = 0;
        cg.SetAlpha(0f);
        while (cur < 1f) {
            yield return new WaitForFixedUpdate();

            if (cg == null) {
                break;
            }

            cur += Time.deltaTime * _appearSpeed;
            cg.SetAlpha(cur);
        }
        // Snaps alpha to exactly 1, because the last increment usually pushes cur past 1.
        cg.SetAlpha(1f);
        cg.UnLock();
    }

    /// <summary>
    /// Uses the same fade as the single-position overload and also slides from from to to by the
    /// same factor. Mathf.Lerp clamps the factor at 1, so the last step lands exactly on to.
    /// </summary>
    IEnumerator ProcessAppear(StoryStandingCGUI cg,Vector3 from ,Vector3 to) {
        while (cg.isLock) {
            yield return new WaitForFixedUpdate();
        }

        if (cg.gameObject.activeSelf) {
            yield break;
        }

        cg.gameObject.SetActive(true);
        cg.Lock();
        float cur = 0;
        cg.SetAlpha(0f);
        while (cur < 1f) {
            yield return new WaitForFixedUpdate();

            if (cg == null) {
                break;
            }

            cur += Time.deltaTime * _appearSpeed;

            Vector3 p = new Vector3();
            p.x = Mathf.Lerp(from.x, to.x, cur);
            p.y = Mathf.Lerp(from.y, to.y, cur);
            p.z = Mathf.Lerp(from.z, to.z, cur);
            cg.SetPosition(p);

            cg.SetAlpha(cur);
        }
        cg.SetAlpha(1f);
        cg.UnLock();
    }

    /// <summary>
    /// An image already marked as removing ignores further disappear requests, so one removal never
    /// starts twice. The mark is set before waiting on the lock, so it takes effect even while
    /// another effect holds the lock.
    /// </summary>
    IEnumerator ProcessDisappear(StoryStandingCGUI cg, Vector3 from, Vector3 to, bool bRemove) {
        if (cg.isRemoving) {
            yield break;
        }

        if (bRemove) {
            cg.SetRemoveing();
        }

        while (cg.isLock) {
            yield return new WaitForFixedUpdate();
        }

        // An inactive image has nothing to fade. When it is being removed, destruction waits one
        // fixed step first.
        if (!cg.gameObject.activeSelf) {
            if (bRemove) {
                yield return new WaitForFixedUpdate();
                Destroy(cg.gameObject);
                characterList.Remove(cg);
            }
            yield break;
        }

        cg.Lock();
        float cur = 0;
        cg.SetAlpha(1f);
        while (cur < 1f) {
            yield return new WaitForFixedUpdate();

            if (cg == null) {
                break;
            }

            // Fading out advances ten times delta time per step, faster than appearing at
            // _appearSpeed 7.
            cur += Time.deltaTime * 10f;

            Vector3 p = new Vector3();
            p.x = Mathf.Lerp(from.x, to.x, cur);
            p.y = Mathf.Lerp(from.y, to.y, cur);
            p.z = Mathf.Lerp(from.z, to.z, cur);
            cg.SetPosition(p);

            cg.SetAlpha(1f - cur);
        }

        // The image ends inactive, which lets a later ProcessAppear show it again.
        if (cg != null) {
            cg.SetAlpha(0f);
            cg.gameObject.SetActive(false);
        }

        cg.UnLock();

        // Destruction and removal from characterList happen only after the lock is released, so
        // the image can still be found by lookups during the fade.
        if (bRemove && cg != null) {
            if (cg.gameObject != null) {
                Destroy(cg.gameObject);
            }
            characterList.Remove(cg);
        }
    }
}
