/*
 * Presents the Binah core: turns the core's requests into animator parameters (AttackType and
 * the Attack trigger, Groggy, the casting triggers, Dead), shows the glow of each overload the
 * core has cast on its body and the colour of the attack it readies, and places its lines on its
 * own canvas. The animator's events (damage, attack end, numbered events) go back to the core.
 * The points the core's effects start from (heart, hand, the eight column pivots) and the effect
 * templates are the prefab's. Each attack clip's events (and those of the clip that ends the eight-column cast) are
 * played on the clip's timeline (GetClip), from the start of the clip.
 */
using System.Collections.Generic;
using BinahBoss;
using UnityEngine;

public class BinahCoreAnim : CreatureAnimEventCalled
{
    /// <summary>
    /// Clip event codes beside the numbered events: the damage event and the attack-end event.
    /// </summary>
    private const int clipDamage = int.MinValue;
    private const int clipAttackEnd = int.MaxValue;

    private BinahCoreScript _script;
    private Queue<KeyValuePair<float, int>> _clipEvents = new Queue<KeyValuePair<float, int>>();
    private float _clipTime;

    public AnimatorEventHandler _eventHandler;

    [Header("Followers")]
    public Transform HeartFollower;
    public Transform HandFollower;
    public Transform[] ColumnPivots;

    [Header("Effects")]
    public GameObject BinahCastDefaultOverload;
    public GameObject BinahArrived;
    public GameObject BinahOverloadClearExplode;
    public GameObject BinahBladeAttackParticle;
    public GameObject attackTypeEffect;
    public GameObject[] bodyEffects;

    public AnimationCurve ColumnCurve;
    public Color defaultColorMax = Color.white;

    [Header("Text")]
    public Canvas BinahCanvas;
    public Color _textInner = Color.black;
    public Color _textOutter = Color.white;

    public void SetScrpt(BinahCoreScript script)
    {
        _script = script;
        _eventHandler.SetDamageEvent(script.OnGiveDamage);
        _eventHandler.SetAttackEndEvent(script.OnAttackEnd);
        _eventHandler.SetAnimEvent(script.OnAnimEventCalled);
        TurnOffAttackType();
    }

    public Color GetOverloadTypeColor(OverloadType type)
    {
        switch (type)
        {
            case OverloadType.GOLDEN:
                return Color.yellow;
            case OverloadType.BLACKFOG:
                return new Color(0.2f, 0.2f, 0.2f);
            case OverloadType.WAVE:
                return new Color(0.3f, 0.5f, 1f);
            case OverloadType.COLUMN:
                return Color.red;
            default:
                return Color.white;
        }
    }

    private static Color GetRwbpColor(RwbpType type)
    {
        switch (type)
        {
            case RwbpType.R:
                return Color.red;
            case RwbpType.W:
                return Color.white;
            case RwbpType.B:
                return new Color(0.6f, 0.2f, 0.8f);
            case RwbpType.P:
                return Color.cyan;
            default:
                return Color.gray;
        }
    }

    public void OnStartAttack(BinahAttackType type)
    {
        animator.SetInteger("AttackType", (int)type);
        animator.SetTrigger("Attack");
        PlayClip(GetClip(type));
    }

    /// <summary>
    /// The events of the clip of an attack, as (seconds from its start, event) in time order.
    /// The eight-column cast has none: it lasts until its end clip (OnCastingEnd).
    /// </summary>
    private static KeyValuePair<float, int>[] GetClip(BinahAttackType type)
    {
        switch (type)
        {
            case BinahAttackType.FIRST_BLADE:
                return new[] { Clip(0.5f, 200), Clip(1f, clipDamage), Clip(1.2f, -100), Clip(1.5f, clipAttackEnd) };
            case BinahAttackType.SECOND_BLACKTHORN:
                return new[] { Clip(0.3f, 50), Clip(0.6f, 200), Clip(1f, clipDamage), Clip(1.3f, 51), Clip(2f, -100) };
            case BinahAttackType.THIRD_COLUMN:
                return new[] { Clip(0.3f, 0), Clip(0.6f, 200), Clip(1f, clipDamage), Clip(1.2f, -100), Clip(1.5f, clipAttackEnd) };
            default:
                return new KeyValuePair<float, int>[0];
        }
    }

    private static KeyValuePair<float, int> Clip(float time, int index)
    {
        return new KeyValuePair<float, int>(time, index);
    }

    private void PlayClip(KeyValuePair<float, int>[] clip)
    {
        _clipEvents = new Queue<KeyValuePair<float, int>>(clip);
        _clipTime = 0f;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (_clipEvents.Count == 0 || _script == null)
        {
            return;
        }
        _clipTime += Time.deltaTime;
        while (_clipEvents.Count > 0 && _clipEvents.Peek().Key <= _clipTime)
        {
            int index = _clipEvents.Dequeue().Value;
            if (index == clipDamage)
            {
                _script.OnGiveDamage();
            }
            else if (index == clipAttackEnd)
            {
                _script.OnAttackEnd();
            }
            else
            {
                _script.OnAnimEventCalled(index);
            }
        }
    }

    /// <summary>
    /// Shows the readied attack, in the colour of its damage type when it has one.
    /// </summary>
    public void TurnOnAttackTypeEffect()
    {
        attackTypeEffect.SetActive(true);
    }

    public void TurnOnAttackTypeEffect(RwbpType type)
    {
        attackTypeEffect.GetComponent<SpriteRenderer>().color = GetRwbpColor(type);
        attackTypeEffect.SetActive(true);
    }

    public void TurnOffAttackType()
    {
        animator.SetInteger("AttackType", 0);
        if (attackTypeEffect != null)
        {
            attackTypeEffect.SetActive(false);
        }
    }

    /// <summary>
    /// The glow of an overload cast on the body; its Phase parameter follows the core's phase.
    /// </summary>
    public void TurnOnBodyEffect(OverloadType type, BinahPhase phase)
    {
        GameObject effect = bodyEffects[(int)type];
        effect.SetActive(true);
        Animator effectAnimator = effect.GetComponent<Animator>();
        if (effectAnimator != null)
        {
            effectAnimator.SetInteger("Phase", (int)phase);
        }
    }

    public void TurnOffBodyEffect(OverloadType type)
    {
        bodyEffects[(int)type].SetActive(false);
    }

    public void OnCastingEnd()
    {
        animator.SetTrigger("CastingEnd");
        PlayClip(new[] { Clip(0.3f, 201), Clip(0.6f, clipDamage), Clip(1.5f, 300) });
    }

    public void OnCastingCancel()
    {
        animator.SetTrigger("CastingCancel");
        _clipEvents.Clear();
    }

    public void OnGroggy()
    {
        animator.SetBool("Groggy", true);
    }

    public void OnGroggyEnd()
    {
        animator.SetBool("Groggy", false);
    }

    /// <summary>
    /// The core is beaten: its glows and readied attack go out and it falls.
    /// </summary>
    public void OnPrevSuppressed()
    {
        foreach (GameObject effect in bodyEffects)
        {
            effect.SetActive(false);
        }
        TurnOffAttackType();
        _clipEvents.Clear();
        animator.SetTrigger("Dead");
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        animator.SetTrigger("Dead");
    }

    public void MakeBinahText(string text)
    {
        Debug.Log("[SefiraBoss] " + text);
        try
        {
            SefiraBossDescUI desc = SefiraBossDescUI.GenDesc(text, _textInner, _textOutter, BinahCanvas, 0.1f);
            desc.baseScript = _script.BossBase;
            desc.SetEnableTime(1.2f);
            desc.SetActivateTime(0.5f);
            desc.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[SefiraBoss] line not shown: " + e.Message);
        }
    }

    public override void SoundMake(string src)
    {
        _script.MakeSound(src);
    }
}
