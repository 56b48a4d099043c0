/*
 * Runs this creature's behaviour on each fixed update. It tracks the sefira of the passage it is
 * in and advances a skill cooldown while other creatures share that passage. It then waits, casts
 * its skill, attacks the nearest unit within reach, chases a unit seen farther off, or roams. The
 * public damage and end methods deal damage and restart the two timers that gate the next update,
 * while IsAttacking and IsInSkill ask the animation script whether a motion is still playing.
 * Damage values are rebuilt from the min/max constants on every read.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixerBlack : FixerCreature
{
    //min, max
    private const float _skillCoolTimeMin = 50f;
    private const float _skillCoolTimeMax = 60f;
    private const float _skillInitCoolTimeMin = 29f;
    private const float _skillInitCoolTimeMax = 31f;
    private const float _motionDelayMin = 0.5f;
    private const float _motionDelayMax = 1f;
    private const int _atkDmgMin = 8;
    private const int _atkDmgMax = 16;
    private const RwbpType _atkType = RwbpType.B;
    private const int _skillDmgMin = 10;
    private const int _skillDmgMax = 12;
    private const RwbpType _skillType = RwbpType.B;
    private const int _specialDmgMin_1st = 20;
    private const int _specialDmgMax_1st = 25;
    private const RwbpType _specialType_1st = RwbpType.B;
    private const int _specialDmgMin_2nd = 4;
    private const int _specialDmgMax_2nd = 5;
    private const RwbpType _specialType_2nd = RwbpType.B;
    private const int _specialDmgMin_3rd = 5;
    private const int _specialDmgMax_3rd = 7;
    private const RwbpType _specialType_3rd = RwbpType.B;
    private const int _specialAtkProb = 25;
    //range
    private const float _recognizeRange = 15f;
    private const float _attackRange = 3f;
    private const float _atkDmgRange = 3.5f;
    private const float _specialDmgRange = 4f;
    //rand
    private static float skillCoolTime
    {
        get
        {
            return UnityEngine.Random.Range(_skillCoolTimeMin, _skillCoolTimeMax);
        }
    }

    /// <summary>
    /// Read only once, in OnViewInit, so the first skill comes sooner than later ones (29 to 31
    /// against 50 to 60).
    /// </summary>
    private static float skillInitCoolTime
    {
        get
        {
            return UnityEngine.Random.Range(_skillInitCoolTimeMin, _skillInitCoolTimeMax);
        }
    }

    private static float motionDelay
    {
        get
        {
            return UnityEngine.Random.Range(_motionDelayMin, _motionDelayMax);
        }
    }
    private static DamageInfo atkDmg
    {
        get
        {
            return new DamageInfo(_atkType, _atkDmgMin, _atkDmgMax);
        }
    }

    private static DamageInfo skillDmg
    {
        get
        {
            return new DamageInfo(_skillType, _skillDmgMin, _skillDmgMax);
        }
    }

    private static DamageInfo specialDmg_1st
    {
        get
        {
            return new DamageInfo(_specialType_1st, _specialDmgMin_1st, _specialDmgMax_1st);
        }
    }

    private static DamageInfo specialDmg_2nd
    {
        get
        {
            return new DamageInfo(_specialType_2nd, _specialDmgMin_2nd, _specialDmgMax_2nd);
        }
    }

    private static DamageInfo specialDmg_3rd
    {
        get
        {
            return new DamageInfo(_specialType_3rd, _specialDmgMin_3rd, _specialDmgMax_3rd);
        }
    }

    /// <summary>
    /// Started in OnViewInit and again in OnSkillEnd; while it is started the skill cannot begin.
    /// </summary>
    private Timer skillCoolTimer = new Timer();
    /// <summary>
    /// Started after every attack and skill; IsMovable blocks all actions while it runs and is the
    /// only place it is advanced.
    /// </summary>
    private Timer motionDelayTimer = new Timer();

    /// <summary>
    /// Keeps the last sefira found, even after moving into a passage with none, so
    /// OnDeadSceneEffect still has a department to act on.
    /// </summary>
    private Sefira currentSefira;
    /// <summary>
    /// Holds the passage from the previous update so the sefira lookup runs only when the passage
    /// changes.
    /// </summary>
    private PassageObjectModel oldPassage;

    /// <summary>
    /// Unit currently being chased; cleared by MakeMovement and StopMovement so a new chase order
    /// is issued next time.
    /// </summary>
    private UnitModel moveTarget;

    private FixerBlackAnim _animScript;
    public FixerBlackAnim animScript
    {
        get
        {
            // The cast is cached only when it succeeds; if animTarget is not a FixerBlackAnim the
            // field stays null and the cast is retried on each access.
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as FixerBlackAnim;
            }
            return _animScript;
        }
    }

    public FixerBlack() : base()
    {

    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        // Must follow SetScript so the cooldown exists before the first fixed update can test
        // skillCoolTimer.started.
        skillCoolTimer.StartTimer(skillInitCoolTime);
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (model.hp <= 0f)
        {
            return;
        }
        // On entering a passage with no sefira, or one whose sefira lookup returns null,
        // currentSefira keeps its old value.
        if (currentPassage != oldPassage)
        {
            oldPassage = currentPassage;
            if (currentPassage != null)
            {
                Sefira sefira = SefiraManager.instance.GetSefira(currentPassage.GetSefiraName());
                if (sefira != null && sefira != currentSefira)
                {
                    currentSefira = sefira;
                }
            }
        }
        // This runs before the movability check, so the cooldown keeps counting while an attack or
        // motion delay is in progress, but only while at least one creature is connected to a node
        // of this passage.
        if (currentPassage != null && GetCreaturesInPassage().Count > 0)
        {
            skillCoolTimer.RunTimer();
        }
        if (!IsMovable())
        {
            StopMovement();
            return;
        }
        else if (currentPassage != null && GetCreaturesInPassage().Count > 0 && !skillCoolTimer.started)
        {
            SkillStart();
            return;
        }
        //공격 타겟 설정
        UnitModel target = GetNearest(_recognizeRange, false);
        if (target != null)
        {
            // Both lookups ignore facing, so a unit behind the creature can be attacked;
            // SetDirection then turns toward it first.
            UnitModel targetAtk = GetNearest(_attackRange, false);
            if (targetAtk != null)
            {
                StopMovement();
                movable.SetDirection(GetTargetDirection(targetAtk));
                AttackStart();
            }
            else
            {
                // Skips reissuing the same move order every update while the nearest seen unit
                // stays the same.
                if (moveTarget != null && moveTarget == target)
                {
                    return;
                }
					moveTarget = target;
					model.MoveToMovable(moveTarget.GetMovableNode());
				}
			}
			else
			{
				//공격 타겟 놓치거나, 사망한경우
				if (moveTarget != null)
				{
					if (moveTarget.GetMovableNode().currentPassage == null)
					{
						MakeMovement();
					}
					else if (moveTarget.GetMovableNode().currentPassage != currentPassage)
					{
						MakeMovement();
					}
					else if (!moveTarget.IsAttackTargetable())
					{
						MakeMovement();
					}
				}
				// Only reached when nothing is within recognition range; a creature that is still
				// walking keeps its current route and only refreshes the move animation.
				if (movable.InElevator())
				{
					animScript.OnStop();
				}
				else if (!movable.IsMoving())
				{
					MakeMovement();
				}
				else
				{
					animScript.OnMove();
				}
			}
		}

    public override bool OnAfterSuppressed()
    {
        OnDie();
        return false;
    }
    #region attack
    private void AttackStart()
    {
        int attackType = 1;
        // Type 0 is the special attack, chosen when Prob succeeds for _specialAtkProb; otherwise
        // type 1 is the normal attack.
        if (Prob(_specialAtkProb))
        {
            attackType = 0;
        }
        animScript.OnAttackStart(attackType);
    }

    public void OnAttackDamageTimeCalled()
    {
        // Hits only the single nearest unit in front within 3.5, slightly farther than the 3 used
        // to start the attack, so a target that moved a little is still hit.
        UnitModel unit = GetNearest(_atkDmgRange);
        if (unit != null)
        {
            unit.TakeDamage(model, atkDmg);
            DamageParticleEffect.Invoker(unit, atkDmg.type, model);
        }
    }

    public void OnSpecialDamageTimeCalled(int type)
    {
        List<UnitModel> list = new List<UnitModel>(GetTargets(_specialDmgRange));
        if (list.Count <= 0)
        {
            return;
        }
        // Any type outside 0 to 2 falls back to the second-hit values; for example type 5 deals 4
        // to 5 damage.
        DamageInfo dmgInfo = specialDmg_2nd;
        switch (type)
        {
            case 0:
                dmgInfo = specialDmg_1st;
                break;
            case 1:
                dmgInfo = specialDmg_2nd;
                break;
            case 2:
                dmgInfo = specialDmg_3rd;
                break;
        }
        foreach (UnitModel unit in list)
        {
            unit.TakeDamage(model, dmgInfo);
            DamageParticleEffect.Invoker(unit, dmgInfo.type, model);
        }
    }

    public void OnAttackEnd()
    {
        motionDelayTimer.StartTimer(motionDelay);
    }
    #endregion


    #region skill(목숨은 무가치하다 : 전역데미지, 과부하)
    private void SkillStart()
    {
        animScript.OnSkillStart();
    }

    public void OnSkillDamage()
    {
        // float.MaxValue with isSign false selects every hostile unit in the current passage
        // whatever its distance or facing; with no passage the list is empty.
        List<UnitModel> list = new List<UnitModel>(GetTargets(float.MaxValue, false));
        foreach (UnitModel unit in list)
        {
            unit.TakeDamage(model, skillDmg);
            DamageParticleEffect.Invoker(unit, skillDmg.type, model);
        }
    }

    public void OnSkillEnd()
    {
        // Sets the qliphoth counter to 0 for every creature connected to a node of this passage.
        if (currentPassage != null)
        {
            List<CreatureModel> list = new List<CreatureModel>(GetCreaturesInPassage());
            foreach (CreatureModel creature in list)
            {
                creature.SetQliphothCounter(0);
            }
        }
        motionDelayTimer.StartTimer(motionDelay);
        // Restarting the cooldown here is what stops the next update from casting the skill again
        // at once.
        skillCoolTimer.StartTimer(skillCoolTime);
    }
    #endregion

    public void OnDeadSceneEffect()
    {
        if (currentSefira == null)
        {
            return;
        }
        // Loops over a copy, so the loop is unaffected if ActivateOverload changes the sefira's
        // list.
        List<CreatureModel> list = new List<CreatureModel>(currentSefira.creatureList);
        foreach (CreatureModel creature in list)
        {
            if (creature.IsEscaped())
            {
                continue;
            }
            if (creature.GetMaxWorkCount() == 0)
            {
                continue;
            }
            // Creatures that are escaped, have no work count, are equipment kits that already have
            // an owner, have one of the listed ids, or are already overloaded are skipped; every
            // other creature in the last sefira is overloaded at the current qliphoth overload
            // level, with _skillCoolTimeMax (60) passed as the second argument.
            if (creature.metaInfo.creatureKitType == CreatureKitType.EQUIP && creature.kitEquipOwner != null)
            {
                continue;
            }
            if (creature.metadataId == 300101L || creature.metadataId == 100024L || creature.metadataId == 300110L)
            {
                continue;
            }
            if (creature.isOverloaded)
            {
                continue;
            }
            creature.ActivateOverload(CreatureOverloadManager.instance.GetQliphothOverloadLevel(), _skillCoolTimeMax, OverloadType.DEFAULT);
        }
    }

    /// <summary>
    /// Returns a new list each call; it is empty when there is no passage, and a creature appears
    /// once for each node it is connected to.
    /// </summary>
    private List<CreatureModel> GetCreaturesInPassage()
    {
        List<CreatureModel> list = new List<CreatureModel>();
        if (currentPassage == null)
        {
            return list;
        }
        foreach (MapNode node in currentPassage.GetNodeList())
        {
            CreatureModel creature = node.connectedCreature;
            if (creature != null)
            {
                list.Add(creature);
            }
        }
        return list;
    }

    #region movement
    private void MakeMovement()
    {
        moveTarget = null;
        // Also clears moveTarget, so a chase ends whenever the creature starts roaming.
        MapNode node = MapGraph.instance.GetCreatureRoamingPoint();
        model.MoveToNode(node);
        animScript.OnMove();
    }

    private void StopMovement()
    {
        moveTarget = null;
        movable.StopMoving();
        animScript.OnStop();
    }

    private bool IsMovable()
    {
        // Returns false at once, so the attack and skill checks are not evaluated while the delay
        // runs.
        if (motionDelayTimer.started)
        {
            motionDelayTimer.RunTimer();
            return false;
        }
        if (IsAttacking())
        {
            return false;
        }
        if (IsInSkill())
        {
            return false;
        }
        return true;
    }
    #endregion


    #region animCalled state method (get only)
    private bool IsAttacking()
    {
        return animScript.IsAttacking();
    }

    private bool IsInSkill()
    {
        return animScript.IsInSkill();
    }
    #endregion
}
