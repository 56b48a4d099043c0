/*
 * Bridges the Knight of Despair's Spine animator and its KnightOfDespair logic. SetScript must run
 * first: it caches the SkeletonAnimator, hides the sword attachments behind a transparent sprite,
 * and registers OnAnimCalled, OnDamage and OnAttackEnd with the event handler. Logic code then
 * drives the animator through SetNormalAnim and SetAttackAnim. Animation events come back as
 * integers or as damage and end calls, and are forwarded to the script or used to light single
 * swords. The attack type set on the animator is read back later to pick which sword is thrown.
 */
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;

public class KnightOfDespairAnim : CreatureAnimEventCalled
{

    /// <summary>
    /// Values match the integers passed to OnAnimCalled, and member order fixes those numbers, so
    /// reordering changes which event is which.
    /// </summary>
    public enum AnimEvent
    {
        TRANSFROM_ENDED = 0,
        BLESS_ENDED,
        TELEPORT_ENDED,
        THORW_FIRST,
        THORW_SECOND,
        THORW_THIRD,
        THORW_FOURTH,
        TELEPORT_STARTED,
        BLESS_SOUND,
        CHANGE_SOUND,
        SPEAR,
    }

    public enum AnimKey
    {
        BLESS = 0,
        TRANSFORM,
        RESET,
        TELEPORT,
        DEAD,
        ATTACK
    }

    public static class AnimKeyValues
    {
        public static string Bless        = "SkillActivated";
        public static string Transform    = "Transform";
        public static string Reset        = "Reset";
        public static string Teleport     = "Teleport";
        public static string Dead         = "Dead";
        public static string Attack       = "Attack";
        public static string AttackType   = "AttackType";

        /// <summary>
        /// Returns the AttackType parameter name whenever type is true, whatever the key; otherwise
        /// maps the key to its trigger name. A key with no case gives an empty string.
        /// </summary>
        public static string GetAnimKey(AnimKey key, bool type = false)
        {
            if (type == true)
            {
                return AttackType;
            }

            switch (key)
            {
                case AnimKey.BLESS:
                    return Bless;
                case AnimKey.TRANSFORM:
                    return Transform;
                case AnimKey.RESET:
                    return Reset;
                case AnimKey.TELEPORT:
                    return Teleport;
                case AnimKey.DEAD:
                    return Dead;
                case AnimKey.ATTACK:
                    return Attack;
                default:
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Slot names searched in SetInitialSpineState; slots the skeleton lacks are skipped.
    /// </summary>
    private static string[] sowrdSlots = new string[] {"sword", "sword2", "sword3", "sword4"};
    private static string sowrdAttachmentName = "sword";

    private KnightOfDespair script;
    private Spine.Unity.SkeletonAnimator skeletonAnimator;
    public AnimatorEventHandler eventHandler;
    public Sprite Transparent;
    public KnightOfDespairSword[] Swords;
    public GameObject Throwed;
    public BufRenderer bufUnit;
    [Header("DeadEffect")]
    public ParticleSystem[] Spades;

    public void SetScript(KnightOfDespair script)
    {
        this.script = script;

        this.skeletonAnimator = animator.GetComponent<Spine.Unity.SkeletonAnimator>();

        this.SetInitialSpineState();

        // Every sword starts in the same state that ResetAnim also restores, OnThrow with null.
        foreach (var sword in Swords)
        {
            sword.OnThrow(null);
        }

        this.eventHandler.SetAnimEvent(this.OnAnimCalled);
        this.eventHandler.SetDamageEvent(this.OnDamage);
        this.eventHandler.SetAttackEndEvent(this.OnAttackEnd);
    }

    /// <summary>
    /// Integers 0 to 10 follow AnimEvent; 101 to 104 light Swords[0] to Swords[3]. The THORW values
    /// and any other number fall through with no effect.
    /// </summary>
    public void OnAnimCalled(int i)
    {
        switch (i)
        {
            case (int)AnimEvent.TRANSFROM_ENDED:
                this.script.OnTransformEnded();
                break;
            case (int)AnimEvent.BLESS_ENDED:
                this.script.OnBlessAnimEnded();
                break;
            case (int)AnimEvent.TELEPORT_ENDED:
                // OnTeleport runs before the position is read, so the appear effect uses whatever
                // position the script holds after it.
                this.script.OnTeleport();
                this.MakeTeleportEffect("Effect/Creature/MagicalGirl/Appear", this.script.movable.GetCurrentViewPosition());
                break;
            case (int)AnimEvent.TELEPORT_STARTED:
                this.MakeTeleportEffect("Effect/Creature/MagicalGirl/Disappear", this.script.movable.GetCurrentViewPosition());
                break;
            case (int)AnimEvent.BLESS_SOUND:
                break;
            case (int)AnimEvent.CHANGE_SOUND:
                this.script.MakeSound("Change_2", this.script.movable.GetCurrentViewPosition());
                break;
            case (int)AnimEvent.SPEAR:
                this.script.MakeDeadSound();
                break;
            case 101:
                this.Swords[0].SetActiveEffect(1.0f, false);
                break;
            case 102:
                this.Swords[1].SetActiveEffect(0.3f, false);
                break;
            case 103:
                this.Swords[2].SetActiveEffect(0.3f, false);
                break;
            case 104:
                this.Swords[3].SetActiveEffect(0.5f, false);
                break;
        }
    }

    public void ResetAnim()
    {
        // Reinitializes the Spine animator and returns the skeleton to setup pose before the Reset
        // trigger, so the next state starts from the setup pose.
        this.skeletonAnimator.Initialize(true);
        this.skeletonAnimator.Skeleton.SetToSetupPose();
        this.SetNormalAnim(AnimKey.RESET);

        foreach (var sword in Swords)
        {
            sword.OnThrow(null);
        }
    }

    void MakeTeleportEffect(string src, Vector3 pos)
    {
        // Example: currentScale 2 places the effect 3 units above the view position at scale 2.
        // pos is a struct copy, so the caller's vector is unchanged.
        var particleObj = Prefab.LoadPrefab(src);

        var scale = Vector3.one * this.script.movable.currentScale;
        pos.y  += 1.5f * this.script.movable.currentScale;

        particleObj.transform.position = pos;
        particleObj.transform.localScale = scale;
        particleObj.transform.localRotation = Quaternion.identity;
    }

    void SetInitialSpineState()
    {
        var skeleton = this.skeletonAnimator.Skeleton;
        // Edits go into the skin returned by UnshareSkin and are applied with SetSkin only after
        // every slot is processed.
        var skin = skeleton.UnshareSkin(true, false, null);

        foreach (var slotName in sowrdSlots)
        {
            int i = skeleton.FindSlotIndex(slotName);

            if (i == -1)
            {
                continue;
            }

            var attachment = skeleton.GetAttachment(i, sowrdAttachmentName);
            // Region built from the Transparent sprite; it replaces the sword image in each slot.
            var transparentAttachment = Transparent.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));

            // Region attachments are replaced outright; other attachment types are cloned and only
            // their region is swapped, so their geometry is kept.
            if (attachment is Spine.RegionAttachment)
            {
                skin.AddAttachment(i, sowrdAttachmentName, transparentAttachment);
            }
            else
            {
                var clone = skin.GetAttachment(i, sowrdAttachmentName).GetClone(true);
                clone.SetRegion(transparentAttachment.GetRegion(), true);
                skin.AddAttachment(i, sowrdAttachmentName, clone);
            }

            // Makes the slot show the replaced attachment.
            skeleton.SetAttachment(slotName, sowrdAttachmentName);
        }

        skeleton.SetSkin(skin);
        skeleton.SetToSetupPose();
    }

    public void SetNormalAnim(AnimKey key)
    {
        this.animator.SetTrigger(AnimKeyValues.GetAnimKey(key));
    }

    public void SetAttackAnim(int type)
    {
        // AttackType is set before the Attack trigger; GetSwordIndex reads it back when the damage
        // event arrives.
        this.animator.SetInteger(AnimKeyValues.GetAnimKey(AnimKey.ATTACK, type: true), type);
        this.animator.SetTrigger(AnimKeyValues.GetAnimKey(AnimKey.ATTACK));
    }

    public void OnDamage()
    {
        // Fires at the damage event of an attack and hands the sword matching the current
        // AttackType to the script.
        this.script.OnThrowSword(Swords[GetSwordIndex()]);
    }

    /// <summary>
    /// AttackType is 1-based: type 1 gives Swords[0], type 4 gives Swords[3]. SetAttackAnim must be
    /// given 1 to Swords.Length for this index to be valid.
    /// </summary>
    public int GetSwordIndex()
    {
        int type = this.animator.GetInteger(AnimKeyValues.GetAnimKey(AnimKey.ATTACK, type: true));
        return type - 1;
    }

    public void OnAttackEnd()
    {
        this.script.AttackEnd();
    }

    /// <summary>
    /// Scales the dead-effect particles linearly: at currentScale 2, start size becomes 0.4 to 0.6
    /// and start speed 10 to 16.
    /// </summary>
    public void EvalulateParticleSize(float currentScale)
    {
        float minSize = 0.2f;
        float maxSize = 0.3f;
        float minSpeed = 5f;
        float maxSpeed = 8f;

        foreach (var particle in this.Spades)
        {
            var main = particle.main;

            // startSize and startSpeed are MinMaxCurve structs, so each is copied, edited and
            // assigned back.
            var size = main.startSize;
            size.constantMin = minSize * currentScale;
            size.constantMax = maxSize * currentScale;
            main.startSize = size;

            var speed = main.startSpeed;
            speed.constantMin = minSpeed * currentScale;
            speed.constantMax = maxSpeed * currentScale;
            main.startSpeed = speed;
        }
    }

    /// <summary>
    /// Lights every sword at once with one value, unlike the per-sword values used by events 101 to
    /// 104.
    /// </summary>
    public void TurnOnSwords()
    {
        foreach (var sword in Swords)
        {
            sword.SetActiveEffect(0.1f, false);
        }
    }
}
