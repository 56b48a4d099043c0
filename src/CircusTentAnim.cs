/*
 * Runs a tent's Spine sequence that spawns bombers a random number of times and then disappears.
 * SetScript hooks the Spine callbacks and draws the spawn count. Each Spine "Create" event spawns
 * an effect and a bomber through the owner. Completion of each animation chains to the next:
 * "First", then "Second" repeated, then "Third", which hides the tent and unregisters it from the
 * random event.
 */
using UnityEngine;
using Spine;

public class CircusTentAnim : StandingItemAnim, IAnimatorEventCalled
{
    public const string sound_src = "RandomEvent/BoomerCircus/Tent/Circus_Tent_";

    public static string[] soundString = {
        "On",
        "Create",
        "Off"
    };

    public static string[] animString =
    {
        "First",
        "Second",
        "Third"
    };

    public CircusTent script;
    public AudioSource src;
    public GameObject center;
    public SkeletonUIEvent anim_skeleton;
    private bool updateAnim;

    /// <summary>
    /// Remaining plays of the "Second" spawn animation; CompleteEvent decrements it.
    /// </summary>
    private int rand;

    public const int boomerMin = 2;
    public const int boomerMax = 3;

    private struct AnimationUpdateParamters
    {
        public CircusTent.AnimationState animState;
        public bool loop;
    }

    private CircusTent.AnimationState updateAnimState;

    public void SetScript(CircusTent script)
    {
        this.script = script;
        AttachHandler();
        // Random.Range with integers excludes the upper bound, so this draws 2 or 3.
        rand = Random.Range(boomerMin, boomerMax + 1);
    }

    #region Handle Function

    public void AttachHandler()
    {
        anim_skeleton.graphic.AnimationState.Complete += CompleteEvent;
        anim_skeleton.graphic.AnimationState.Event += EventHandler;
    }

    public void EventHandler(TrackEntry entry, Spine.Event eventData)
    {
        string eventName = eventData.Data.Name;
        Vector3 pos = center.transform.position;

        // The effect is parented to center at a fixed local offset, and its scale and rotation are
        // reset so it ignores the prefab's own values.
        if (eventName == "Create")
        {
            GameObject obj = Prefab.LoadPrefab("Effect/RandomEvent/BoomerCircus/boomerGen");
            obj.transform.SetParent(center.transform);
            obj.transform.localPosition = new Vector3(0, 1.2f, -0.01f);
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;

            script.CreateBoomer();
        }
    }
    public void CompleteEvent(TrackEntry entry)
    {
        string entryName = entry.Animation.Name;

        switch (entryName)
        {
            case "First":
                SetAnimation(CircusTent.AnimationState.SPAWN);
                break;
            case "Second":
                // With rand 3, the first two completions of "Second" leave 2 and 1 and replay it,
                // and the third reaches 0 and switches to DISAPPEAR, so "Second" plays rand times
                // in all.
                if (--rand > 0)
                    SetAnimation(CircusTent.AnimationState.SPAWN);
                else
                    SetAnimation(CircusTent.AnimationState.DISAPPEAR);
                break;
            case "Third":
                SetActive(false);
                script.randomEvent.DisableCircus(script);
                break;
        }
    }
    #endregion

    public void SoundMake(string src)
    {
        if (!script.CanRangeInCamera())
        {
            return;
        }
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        this.src.PlayOneShot(clip);
    }

    public void SetActive(bool state)
    {
        center.SetActive(state);
        unit.canvas.gameObject.SetActive(state);
    }

    /// <summary>
    /// The enum value indexes soundString and animString in parallel, so state 1 plays "Create"
    /// with "Second"; tent animations never loop.
    /// </summary>
    public void SetAnimation(CircusTent.AnimationState animState)
    {
        int index = (int)animState;

        bool loop = false;
        SoundMake(sound_src + soundString[index]);
        SetAnimation(animString[index], loop);
    }

    public void SetAnimation(string state)
    {
        anim_skeleton.UpdateAnimation(state, false);
    }

    public void SetAnimation(string state, bool loop)
    {
        anim_skeleton.UpdateAnimation(state, loop);
    }

    public void Dead()
    {
    }

    public void AnimReset()
    {
    }


    #region Interface

    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
    }

    public void SimpleReset()
    {
    }

    #endregion

    private void FixedUpdate()
    {
        if (updateAnim)
        {
            SetAnimation(updateAnimState);
            updateAnim = false;
        }
    }
}
