/*
 * Drives a one-direction beam weapon for a caster unit. EnableLaser picks a direction toward the
 * nearest target and the farthest passage node on that side, then Update runs a charge (prewarm)
 * phase followed by a firing phase. While firing, each frame HitScan asks CheckRange for living,
 * targetable units beyond the start sprite, aims the LineRenderer and end sprite at the nearest
 * one or at the end node, and Shoot hits that target once per sameTargetTimer. DisableLaser ends
 * the attack when the display time runs out, the caster loses super armor or there is nothing to
 * aim at, and reports through endCall. Init must run before EnableLaser, and DelegateInit must run
 * before any shot or shutdown.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(
    typeof(SpriteRenderer),
    typeof(LineRenderer)
)]
public class LaserScript : MonoBehaviour
{
    /// <summary>
    /// Per-frame art for the beam; SetSprite indexes endSprite and textures with the same index, so
    /// textures needs at least as many entries as endSprite.
    /// </summary>
    [System.Serializable]
    public class LaserSprite
    {
        public Sprite[] startSprite;
        public Sprite[] endSprite;
        public Texture[] textures;
    }

    public GameObject startEffect;
    public SpriteRenderer startSpriteRenderer; //이펙트 위치 조정에 사용
    public SpriteRenderer endSpriteRenderer;
    /// <summary>
    /// Seconds before the end of prewarm at which animChanged becomes true; with prewarmTime 2 and
    /// animDelay 1.4 that happens once prewarmElap passes 0.6.
    /// </summary>
    public float animDelay = 1.4f;

    /// <summary>
    /// Offset added to the beam end point in SetItemPos, whether that point is a unit or the end
    /// node.
    /// </summary>
    public Vector2 attackEndItemSpacing;

    /// <summary>
    /// Length in seconds of the charge phase before the beam starts firing.
    /// </summary>
    public float prewarmTime;

    [Range(1, 30)]
    public int fps = 30;
    /// <summary>
    /// laserDisplay is how long the firing phase lasts before DisableLaser, and sameTargetTimer is
    /// the interval between hits on one main target.
    /// </summary>
    public float delayAttack = .2f, laserDisplay = .5f, sameTargetTimer = 1f;
    public LaserSprite laserSprites;

    protected UnitModel casterModel;
    /// <summary>
    /// Every hit deals the same R-type damage of 1.
    /// </summary>
    DamageInfo laserDmg = new DamageInfo(RwbpType.R, 1f);
    /// <summary>
    /// Created in Init and refilled by CheckRange on every HitScan, so it only holds the units
    /// found on the latest scan.
    /// </summary>
    protected List<UnitModel> rangedTargetList;
    protected UnitModel currentAttackMainTarget;
    /// <summary>
    /// Farthest node of the caster's passage in the beam direction, chosen by EnableLaser; the beam
    /// ends here when no unit is hit.
    /// </summary>
    protected MapNode endNode;

    [SerializeField]
    protected LineRenderer line;
    protected SpriteRenderer referenceSpriteRenderer;

    /// <summary>
    /// Backing store for _isEnabled; writing through that property logs each change.
    /// </summary>
    bool __isEnabled = false;

    protected float prewarmElap = 0f, elap = 0f, sameTargetElap = 0f, spriteElap = 0f;
    protected int spriteIndex = 0;
    protected UnitDirection currentDirection = UnitDirection.RIGHT;

    /// <summary>
    /// Set when a frame aims at the end node instead of a unit.
    /// </summary>
    protected bool endNodeAttacked = false;
    protected bool prewarmEnded = false;
    /// <summary>
    /// Raised once during prewarm as an animation cue, and cleared by DisableLaser and Init.
    /// </summary>
    protected bool animChanged = false;
    /// <summary>
    /// Becomes true on the first damage dealt after EnableLaser resets it.
    /// </summary>
    protected bool isAttackSuccessed = false;

    public bool isEnabled
    {
        get
        {
            return _isEnabled;
        }
    }

    /// <summary>
    /// Requires casterModel, so it is only usable after Init.
    /// </summary>
    protected MovableObjectNode movable
    {
        get
        {
            return casterModel.GetMovableNode();
        }
    }

    protected PassageObjectModel currentPassage
    {
        get
        {
            return movable.currentPassage;
        }
    }

    /// <summary>
    /// Beam origin; HitScan and SetItemPos measure from its world x, not from the caster's own
    /// position.
    /// </summary>
    protected Transform startPos
    {
        get
        {
            return startSpriteRenderer.gameObject.transform;
        }
    }

    protected Transform endPos
    {
        get
        {
            return endSpriteRenderer.gameObject.transform;
        }
    }

    public delegate void EndCall();
    public delegate void TargetCollapsed(UnitModel target);

    public EndCall endCall;
    public TargetCollapsed targetCollapsed;

    /// <summary>
    /// The setter logs every change of the enabled state.
    /// </summary>
    protected bool _isEnabled
    {
        get
        {
            return __isEnabled;
        }
        set
        {
            __isEnabled = value;
            Debug.Log(value);
        }
    }

    /// <summary>
    /// Falls back to the LineRenderer on this object when none is assigned in the inspector. It
    /// copies the sprite's sorting layer and order onto the line, and keeps the beam hidden until
    /// HitScan shows it.
    /// </summary>
    public virtual void Awake()
    {
        if (line == null)
        {
            line = GetComponent<LineRenderer>();
        }

        referenceSpriteRenderer = GetComponent<SpriteRenderer>();

        //for remove interference sorting effects
        line.sortingLayerID = referenceSpriteRenderer.sortingLayerID;
        line.sortingOrder = referenceSpriteRenderer.sortingOrder;

        line.enabled = false;
        endSpriteRenderer.enabled = false;

    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Nothing runs until EnableLaser sets the flag; DisableLaser clears it again.
        if (_isEnabled)
        {
            float deltaTime = Time.deltaTime;
            if (prewarmEnded)
            {

                // Losing super armor while firing counts as a stun and ends the attack at once.
                if(casterModel.superArmor <= 0f) //stun
                {
                    Debug.Log("STUN!!!!!");
                    DisableLaser();
                    return;
                }
                //기본 동작
                SetLaserSprite();

                UnitModel attack_target;
                bool innerBlock = false;

                // innerBlock receives whether a unit stands between the caster and the start
                // point; this method does not use it further.
                attack_target = this.HitScan(out innerBlock);
                // No unit ahead, so the beam aims at the end node, or the attack stops if
                // EnableLaser found none.
                if (attack_target == null)
                {
                    endNodeAttacked = true;
                    if (endNode == null)
                    {
                        DisableLaser();
                        return;
                    }
                    SetItemPos(endNode.GetPosition(), attackEndItemSpacing);
                }
                else
                {
                    // Compared as object references, so only a different instance counts as a new
                    // target.
                    if ((object)this.currentAttackMainTarget != (object)attack_target)
                    {
                        this.currentAttackMainTarget = attack_target;
                        // Starting one frame short of the timer lets the add below bring the count
                        // up to sameTargetTimer, so a newly acquired target is hit without waiting
                        // a full interval.
                        sameTargetElap = sameTargetTimer - deltaTime; //reset
                    }
                    SetItemPos(currentAttackMainTarget.GetMovableNode().GetCurrentViewPosition(), attackEndItemSpacing);

                    sameTargetElap += deltaTime;
                    // After that, the same target is hit once every sameTargetTimer seconds, which
                    // is every 1 s by default.
                    if (sameTargetElap >= sameTargetTimer)
                    {
                        Shoot(currentAttackMainTarget);
                        sameTargetElap = 0f;
                    }
                }

                // The firing phase lasts laserDisplay seconds in total, whatever was hit, and then
                // the attack ends.
                elap += deltaTime;
                if (elap > laserDisplay)
                {
                    if (endNodeAttacked)
                    {
                        endNodeAttacked = false;
                    }
                    elap = 0f;
                    DisableLaser();
                }
            }
            else
            {
                // Charge phase: counts up toward prewarmTime.
                prewarmElap += deltaTime;
                // A stun while charging adds a whole prewarmTime, which ends prewarm on this
                // frame; the stun check in the firing branch then disables the laser on the next
                // frame.
                if(casterModel.superArmor <= 0f)
                {
                    prewarmElap += prewarmTime;
                }
                // Fires once, when the remaining charge time drops below animDelay.
                if (prewarmElap > prewarmTime - animDelay && !animChanged)
                {
                    animChanged = true;
                }
                // Switches to firing on the next frame; prewarmElap is cleared for the next
                // charge.
                if (prewarmElap > prewarmTime)
                {
                    prewarmEnded = true;
                    prewarmElap = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Resets all timers and flags and creates a fresh target list. It must run before EnableLaser,
    /// which clears that list, and before Update, which reads casterModel.
    /// </summary>
    public virtual void Init(UnitModel caster)
    {
        this.casterModel = caster;
        this.rangedTargetList = new List<UnitModel>();
        this.prewarmElap = 0f;
        this.elap = 0f;
        this.sameTargetElap = 0f;
        this.spriteElap = 0f;
        this.spriteIndex = 0;
        this._isEnabled = false;

        endNodeAttacked = false;
        prewarmEnded = false;
        animChanged = false;
        isAttackSuccessed = false;
    }

    /// <summary>
    /// Reparents the start sprite to t and zeroes its local offset, so the beam origin follows t.
    /// </summary>
    public virtual void SetStartParent(Transform t)
    {
        startSpriteRenderer.transform.SetParent(t);
        startPos.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// DisableLaser and Shoot invoke both callbacks without a null check, so they must be assigned
    /// before the laser fires.
    /// </summary>
    public virtual void DelegateInit(EndCall endCall, TargetCollapsed targetCollapsed)
    {
        this.endCall = endCall;
        this.targetCollapsed = targetCollapsed;
    }

    /// <summary>
    /// Returns false and disables the laser when the caster has no passage. Otherwise it always
    /// returns true, even with an empty targetList; in that case the direction stays RIGHT.
    /// </summary>
    public virtual bool EnableLaser(List<UnitModel> targetList)
    {
        float pos_x = movable.GetCurrentViewPosition().x;

        MapNode finally_endnode = null;
        UnitDirection finally_direction = UnitDirection.RIGHT;

        // Picks the target with the smallest horizontal distance, and its side decides the
        // direction. For a caster at x 5 with targets at 3 and 8, the distances are 2 LEFT and 3
        // RIGHT, so LEFT wins.
        float min_diff = float.MaxValue;
        UnitModel min_diff_target = null;

        isAttackSuccessed = false;

        this.rangedTargetList.Clear();

        if(currentPassage == null)
        {
            DisableLaser();
            return false;
        }

        foreach (var t in targetList)
        {
            float target_pos_x = t.GetCurrentViewPosition().x;

            float diff = 0f;
            UnitDirection dir;
            if (pos_x > target_pos_x)
            {
                diff = pos_x - target_pos_x;
                dir = UnitDirection.LEFT;
            }
            else if (pos_x == target_pos_x)
            {
                // A target at the caster's exact x gives no direction and is skipped.
                continue;
            }
            else
            {
                diff = target_pos_x - pos_x;
                dir = UnitDirection.RIGHT;
            }

            if (diff < min_diff)
            {
                min_diff_target = t;
                min_diff = diff;
                finally_direction = dir;
            }
        }

        // Picks the passage node farthest from the caster on the chosen side; a node at the
        // caster's x counts with distance 0. Continuing the example, nodes at 0, 4 and 10 leave 0
        // and 4 on the left, and 0 becomes the end node. If no node qualifies, endNode stays null
        // and the first empty scan disables the laser.
        float max_diff = float.MinValue;
        foreach (var e in currentPassage.GetNodeList())
        {
            float end_node_pos_x = e.GetPosition().x;

            float diff = 0f;
            if (finally_direction == UnitDirection.LEFT)
            {
                if (end_node_pos_x > pos_x)
                {
                    continue;
                }
                else
                {
                    diff = pos_x - end_node_pos_x;
                }
            }
            else
            {
                if (end_node_pos_x < pos_x)
                {
                    continue;
                }
                else
                {
                    diff = end_node_pos_x - pos_x;
                }
            }

            if (diff > max_diff)
            {
                finally_endnode = e;
                max_diff = diff;
            }
        }

        this.currentDirection = finally_direction;
        this.endNode = finally_endnode;
        this._isEnabled = true;

        // Starts the beam animation on frame 0.
        InitSprite();

        //add super armor
        casterModel.AddUnitBuf(new SuperArmorBuf(UnitBufType.CAST_SUPERARMOR, 0.9f, 0f));

        return true;
    }

    public bool IsEnabled()
    {
        return _isEnabled;
    }

    public virtual void InitSprite()
    {
        SetSprite(0);
    }

    /// <summary>
    /// Shows one animation frame on both the end sprite and the line's first material; the index
    /// must be valid for both arrays.
    /// </summary>
    public virtual void SetSprite(int spriteIndex)
    {
        endSpriteRenderer.sprite = laserSprites.endSprite[spriteIndex];
        line.materials[0].mainTexture = laserSprites.textures[spriteIndex];
    }

    /// <summary>
    /// Collects candidates with CheckRange from the start point's x, then returns the nearest one
    /// on the caster's passage and on the beam side, or null. hasInner carries CheckRange's
    /// inner-block result in either case. The line and end sprite are switched on when a unit is
    /// found while the line is hidden.
    /// </summary>
    public UnitModel HitScan(out bool hasInner)
    {
        float std_pos_x = this.startPos.transform.position.x;

        float min_diff = float.MaxValue;

        bool innerBlock = false;

        if (this.CheckRange(movable, std_pos_x, currentDirection, ref this.rangedTargetList, out innerBlock))
        {
            UnitModel returnTarget = null;

            foreach (var t in rangedTargetList)
            {
                // Units in range but on another passage are ignored; passages are compared by
                // reference.
                if ((object)t.GetMovableNode().GetPassage() != (object)currentPassage)
                {
                    continue;
                }

                float target_pos_x = t.GetMovableNode().GetCurrentViewPosition().x;

                float diff = 0f;

                if (currentDirection == UnitDirection.RIGHT)
                {
                    if (target_pos_x < std_pos_x)
                    {
                        continue;
                    }
                    else
                    {
                        diff = (target_pos_x - std_pos_x);
                    }
                }
                else
                {
                    if (target_pos_x > std_pos_x)
                    {
                        continue;
                    }
                    else
                    {
                        diff = (std_pos_x - target_pos_x);
                    }
                }

                // The comparison is strict, so on a tie the earlier unit in list order is kept.
                if (min_diff > diff)
                {
                    returnTarget = t;
                    min_diff = diff;
                }
            }

            if (returnTarget != null)
            {
                if (!line.enabled)
                {
                    ReadyLine();
                }
                hasInner = innerBlock;
                return returnTarget;
            }
        }
        hasInner = innerBlock;
        return null;
    }

    /// <summary>
    /// Advances one frame each time more than 1/fps seconds have passed, which is about every 0.033
    /// s at fps 30. Resetting to 0 drops the leftover time, and the index wraps by
    /// endSprite.Length.
    /// </summary>
    public virtual void SetLaserSprite()
    {
        int fps_s = fps;
        spriteElap += Time.deltaTime;

        if (spriteElap > (1f / fps_s))
        {
            spriteElap = 0f;
            spriteIndex = (spriteIndex + 1) % laserSprites.endSprite.Length;
            SetSprite(spriteIndex);
        }
    }

    public virtual void ReadyLine()
    {
        line.enabled = true;
        endSpriteRenderer.enabled = true;
    }

    /// <summary>
    /// Writes both line points at z 0, with endSpace added to the end point, and moves the end
    /// sprite there. The line is then hidden when the raw end lies behind the start for the current
    /// direction, for example a RIGHT beam starting at x 4 aimed at x 3.
    /// </summary>
    public virtual void SetItemPos(Vector3 end, Vector2 endSpace)
    {
        var start_dest = startPos.position;
        var end_dest = new Vector3(end.x + endSpace.x, end.y + endSpace.y, 0f);
        start_dest.z = 0f;
        line.SetPosition(0, start_dest);
        line.SetPosition(1, end_dest);
        endPos.position = end_dest;

        if (currentDirection == UnitDirection.RIGHT)
        {
            if (startPos.position.x > end.x) //ray
            {
                line.enabled = false;
                return;
            }
        }
        else
        {
            if (startPos.position.x < end.x)
            {
                line.enabled = false;
                return;
            }
        }
        line.enabled = true;
    }

    /// <summary>
    /// Does nothing when disabled, when the caster has no passage, or when the target is already at
    /// 0 hp. A worker is damaged only if it is on the caster's passage; a creature only if its
    /// script reports it targetable and it is not suppressed. After the damage, a dead worker or a
    /// creature that has become suppressed triggers the matching hook and targetCollapsed.
    /// </summary>
    public virtual void Shoot(UnitModel target)
    {
        if (!_isEnabled)
        {
            return;
        }

        if (currentPassage == null)
        {
            return;
        }

        if (target.hp <= 0f)
        {
            return;
        }

        #region 캐릭터별 처리부
        // WorkerModel = 캐릭터
        if (target is WorkerModel)
        {
            var m = target as WorkerModel;
            if (currentPassage.Equals(target.GetMovableNode().GetPassage()))
            {
                m.TakeDamage(laserDmg);
                if (!isAttackSuccessed)
                {
                    isAttackSuccessed = true;
                }

                if (m.IsDead())
                {
                    OnWorkerTargetDead(m);
                    targetCollapsed(target);
                }
            }
        }
        else if (target is CreatureModel)
        {
            var m = target as CreatureModel;

            if (m.script.IsAttackTargetable()
                && m.state != CreatureState.SUPPRESSED && m.state != CreatureState.SUPPRESSED_RETURN)
            {
                m.TakeDamage(casterModel, laserDmg);
                if (!isAttackSuccessed)
                {
                    isAttackSuccessed = true;
                }

                if (m.state == CreatureState.SUPPRESSED || m.state == CreatureState.SUPPRESSED_RETURN)
                {
                    OnCreatureTargetSuppressed(m);
                    targetCollapsed(target);
                }
            }
        }
        #endregion

        #region 데미지 int처리부
        int hit = 0;

        if(rangedTargetList.Count != 0)
        {
            foreach (var t in rangedTargetList)
            {
                if (t.hp <= 0f)
                {
                    continue;
                }

                if (t is CreatureModel)
                {
                    var modelcreature = t as CreatureModel;
                    if (modelcreature.script.IsAttackTargetable())
                    {
                        continue;
                    }
                    else
                    {
                        if (modelcreature.state == CreatureState.SUPPRESSED || modelcreature.state == CreatureState.SUPPRESSED_RETURN)
                        {
                            continue;
                        }
                    }
                }

                hit++;
            }
        }
        #endregion
    }

    /// <summary>
    /// Hook for subclasses, called from Shoot when a hit kills a worker.
    /// </summary>
    public virtual void OnWorkerTargetDead(WorkerModel worker)
    {
    }

    /// <summary>
    /// Hook for subclasses, called from Shoot when a hit leaves a creature suppressed.
    /// </summary>
    public virtual void OnCreatureTargetSuppressed(CreatureModel creature)
    {
        
    }

    /// <summary>
    /// Returns to idle: hides the beam and clears the main target, the display timer and the
    /// prewarm flags. It then calls endCall and removes the super armor buff that EnableLaser
    /// added, if it is still present. sameTargetElap and spriteElap are kept until Init.
    /// </summary>
    public virtual void DisableLaser()
    {
        _isEnabled = false;
        line.enabled = false;
        endSpriteRenderer.enabled = false;
        currentAttackMainTarget = null;
        elap = 0f;
        prewarmEnded = false;
        animChanged = false;
        endCall();

        var supbuf = casterModel.GetUnitBufByType(UnitBufType.CAST_SUPERARMOR);
        if(supbuf != null)
        {
            casterModel.RemoveUnitBuf(supbuf);
        }
    }

    /// <summary>
    /// Clears targetSaved, then refills it with distinct living units on the caster's passage,
    /// other than the caster, that pass the type checks and lie at or beyond hitStd in direction
    /// dir. Agents must be activated; creatures must be targetable and not suppressed. Units
    /// between the caster and hitStd are left out but set innerBlock. Returns whether any unit was
    /// saved; with no passage it logs an error and returns false.
    /// </summary>
    public virtual bool CheckRange(MovableObjectNode movable,float hitStd, UnitDirection dir, ref List<UnitModel> targetSaved, out bool innerBlock)
    {
        bool innerBlcok = false;

        float pos_x = movable.GetCurrentViewPosition().x;

        bool isRight = (dir == UnitDirection.RIGHT) ? true : false;
        var passage = movable.currentPassage;

        targetSaved.Clear();

        if (passage == null)
        {
            Debug.LogError("Current Passage is Null" + movable.GetUnit().GetUnitName());
            innerBlock = false;
            return false;
        }

        foreach (MovableObjectNode t in passage.GetEnteredTargets(movable))
        {
            UnitModel tunit = t.GetUnit();

            if (tunit == null)
            {
                continue;
            }

            if (targetSaved.Contains(tunit))
            {
                continue;
            }

            if (tunit.Equals(movable.GetUnit()))
            {
                continue;
            }

            if (tunit.hp <= 0f)
            {
                continue;
            }

            if (tunit is WorkerModel)
            {
                var t_w = tunit as WorkerModel;
                if (tunit is AgentModel)
                {
                    if (!(tunit as AgentModel).activated)
                    {
                        continue;
                    }
                }
            }
            else if (tunit is CreatureModel)
            {
                var t_c = tunit as CreatureModel;
                if (!t_c.script.IsAttackTargetable())
                {
                    continue;
                }
                else
                {
                    if (t_c.state == CreatureState.SUPPRESSED || t_c.state == CreatureState.SUPPRESSED_RETURN)
                    {
                        continue;
                    }
                }
            }

            float target_pos_x = tunit.GetCurrentViewPosition().x;

            // For a RIGHT beam with the caster at x 2 and hitStd 3, a unit at 2.5 is skipped and
            // sets innerBlock, a unit at 1 is skipped silently, and a unit at 4 is saved.
            if (isRight)
            {
                if(target_pos_x < hitStd)
                {
                    if(target_pos_x > pos_x)
                    {
                        innerBlcok = true;
                    }
                    continue;
                } 
            }
            else
            {
                if(target_pos_x > hitStd)
                {
                    if(target_pos_x < pos_x)
                    {
                        innerBlcok = true;
                    }
                    continue;
                }
            }

            targetSaved.Add(tunit);
        }

        innerBlock = innerBlcok;

        return (targetSaved.Count != 0);
    }
}
