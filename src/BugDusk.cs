/*
 * A bug of the dusk of the bug ordeal. It comes out of the ground (APPEAR, or hopping out of the
 * midnight bug, MADE_BY_THIRD, which gives it the corridor end to head for, SetAttackNode) and
 * crawls along its corridor eating the workers in front of it (GiveAttackDamage on the bite).
 * Every spawnTime it lays dawn bugs (CreateDaughter); at the end of its corridor it digs in
 * (OnDisappear) and comes out in another department. The animation tells it when each action ends
 * (OnEndDigOut, OnEndAttack, OnEndSpawn).
 */
using System.Collections.Generic;
using UnityEngine;

public class BugDusk : BugOrdealCreature
{
    public enum AnimationState
    {
        MOVE,
        APPEAR,
        DISAPPEAR,
        SPAWN,
        ATTACK,
        DEAD,
        MADE_BY_THIRD
    }

    private const float attackRange = 3f;
    private const float spawnTime = 20f;
    private static DamageInfo biteDamage = new DamageInfo(RwbpType.R, 12, 16);

    private BugDuskAnim _animScript;
    private MapNode attackNode;
    private Timer spawnTimer = new Timer();

    public BugDuskAnim animScript
    {
        get
        {
            if (_animScript == null && Unit != null)
            {
                _animScript = Unit.animTarget as BugDuskAnim;
            }
            return _animScript;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    /// <summary>
    /// Ready to crawl: it starts coming out of the ground.
    /// </summary>
    public void Init()
    {
        _phase = BugPhase.Teleporting;
        spawnTimer.StartTimer(spawnTime);
        if (animScript == null)
        {
            OnEndDigOut();
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Init();
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.APPEAR);
        }
    }

    /// <summary>
    /// The corridor end it crawls to.
    /// </summary>
    public void SetAttackNode(MapNode node)
    {
        attackNode = node;
    }

    public override bool OnAfterSuppressed()
    {
        OnDie();
        return false;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return base.CanTakeDamage(attacker, dmg) && _phase != BugPhase.ReadyToTeleport;
    }

    public override bool IsAttackTargetable()
    {
        return base.IsAttackTargetable() && _phase != BugPhase.ReadyToTeleport;
    }

    public override float GetRadius()
    {
        return attackRange;
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (model.hp <= 0f || _phase != BugPhase.Moving)
        {
            return;
        }
        if (spawnTimer.RunTimer())
        {
            spawnTimer.StartTimer(spawnTime);
            _phase = BugPhase.Spawning;
            movable.StopMoving();
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.SPAWN);
            }
            else
            {
                CreateDaughter(0);
                CreateDaughter(1);
                OnEndSpawn();
            }
            return;
        }
        if (HasPreyInFront())
        {
            _phase = BugPhase.Attack;
            movable.StopMoving();
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.ATTACK);
            }
            else
            {
                GiveAttackDamage();
                OnEndAttack();
            }
            return;
        }
        if (!movable.IsMoving())
        {
            if (attackNode != null && model.GetCurrentNode() != attackNode)
            {
                model.MoveToNode(attackNode);
            }
            else
            {
                DigIn();
            }
        }
    }

    private List<UnitModel> GetPreyInFront()
    {
        List<UnitModel> result = new List<UnitModel>();
        PassageObjectModel passage = currentPassage;
        if (passage == null)
        {
            return result;
        }
        float x = movable.GetCurrentViewPosition().x;
        bool right = movable.GetDirection() == UnitDirection.RIGHT;
        float range = attackRange * movable.currentScale;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker == null || worker.IsDead() || result.Contains(worker) || !worker.IsAttackTargetable())
            {
                continue;
            }
            float dx = node.GetCurrentViewPosition().x - x;
            if (Mathf.Abs(dx) <= range && (dx == 0f || (dx > 0f) == right))
            {
                result.Add(worker);
            }
        }
        return result;
    }

    private bool HasPreyInFront()
    {
        return GetPreyInFront().Count > 0;
    }

    /// <summary>
    /// The bite lands on every worker in front of it.
    /// </summary>
    public void GiveAttackDamage()
    {
        foreach (UnitModel unit in GetPreyInFront())
        {
            unit.TakeDamage(model, biteDamage.Copy());
            DamageParticleEffect.Invoker(unit, biteDamage.type, model);
        }
    }

    public void OnEndAttack()
    {
        if (_phase == BugPhase.Attack)
        {
            _phase = BugPhase.Moving;
        }
    }

    /// <summary>
    /// One dawn bug hops out, facing away from the last.
    /// </summary>
    public void CreateDaughter(int index)
    {
        if (_ordealScript == null || movable.GetCurrentNode() == null && movable.GetCurrentEdge() == null)
        {
            return;
        }
        UnitDirection dir = index % 2 == 0 ? UnitDirection.RIGHT : UnitDirection.LEFT;
        BugDawn dawn = _ordealScript.MakeOrdealCreature(OrdealLevel.DAWN, movable.GetCurrentNode() ?? model.GetCurrentNode(), _midnight, new UnitDirection[] { dir }) as BugDawn;
        if (dawn != null)
        {
            dawn.BornFrom(movable, dir);
        }
    }

    public void OnEndSpawn()
    {
        if (_phase == BugPhase.Spawning)
        {
            _phase = BugPhase.Moving;
        }
    }

    private void DigIn()
    {
        _phase = BugPhase.Teleporting;
        movable.StopMoving();
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.DISAPPEAR);
        }
        else
        {
            OnDisappear();
        }
    }

    /// <summary>
    /// Under the ground: it comes out in the middle of another department's corridor and heads
    /// for one of its ends.
    /// </summary>
    public void OnDisappear()
    {
        _phase = BugPhase.ReadyToTeleport;
        PassageObjectModel dest = PickOtherPassage();
        if (dest != null)
        {
            model.SetCurrentNode(dest.centerNode);
            attackNode = Random.value < 0.5f ? dest.GetLeft() : dest.GetRight();
            movable.SetDirection(attackNode.GetPosition().x < dest.centerNode.GetPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        }
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.APPEAR);
        }
        else
        {
            OnEndDigOut();
        }
    }

    private PassageObjectModel PickOtherPassage()
    {
        List<PassageObjectModel> candidates = new List<PassageObjectModel>();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            PassageObjectModel passage = sefira.sefiraPassage;
            if (passage != null && passage != currentPassage && passage.centerNode != null)
            {
                candidates.Add(passage);
            }
        }
        return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// Out of the ground: it crawls on.
    /// </summary>
    public void OnEndDigOut()
    {
        _phase = BugPhase.Moving;
    }

    /// <summary>
    /// Whether the camera is close enough for its sounds to be heard.
    /// </summary>
    public bool CanRangeInCamera()
    {
        if (Camera.main == null)
        {
            return false;
        }
        Vector3 camera = Camera.main.transform.position;
        Vector3 pos = movable.GetCurrentViewPosition();
        float dx = camera.x - pos.x;
        float dy = camera.y - pos.y;
        return dx * dx + dy * dy <= StandingItemScriptBase.soundDistDobule;
    }
}
