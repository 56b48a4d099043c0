/*
 * Runs a creature that escapes to a random roaming node and strikes everything close to it. Its
 * qliphoth counter drops when a work cooldown ends after a BAD feeling state, and when a work
 * lasts 40 seconds. ActivateQliphothCounter only sets a flag, and OnFixedUpdate escapes once the
 * creature is IDLE. While escaped, UniqueEscape cycles between roaming, a 0.2-second attack on
 * every targetable unit within 1 unit on its passage, and a 1-second delay. ParamInit clears this
 * cycle and the loop sound.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Wraith : CreatureBase
{
    /// <summary>
    /// Used by every attack: 40 damage of type R to each unit hit.
    /// </summary>
    private static DamageInfo damageInfo = new DamageInfo(RwbpType.R, 40f);
    private const int qliphoth_max = 2;
    private WraithAnim _animScript;
    public WraithAnim AnimScript
    {
        get
        {
            return _animScript;
        }
    }

    private MapNode _currentDestNode;

    /// <summary>
    /// Started on entering the room and stopped when the work closes, so it only finishes for a
    /// work lasting 40 seconds.
    /// </summary>
    private Timer _workOverTimer = new Timer();
    private Timer _attackDelayTimer = new Timer();
    private Timer _attackTimer = new Timer();
    private const float _workOverTime = 40f;
    private bool _readyForEscape = false;
    private bool _readyForAttack = false;
    private bool _isAttacking = false;
    private SoundEffectPlayer _escapeDefaultSound;
    private const float _attackDelay = 1f;
    private const float _attackTime = 0.2f;
    private const float _cognizance = 1f;

    /// <summary>
    /// True only during the delay after a hit; UniqueEscape keeps moving in that phase and while
    /// ready.
    /// </summary>
    private bool IsAttack
    {
        get
        {
            return !_isAttacking && !_readyForAttack;
        }
    }

    /// <summary>
    /// Resets the attack flags, the destination and any pending escape, stops the work timer,
    /// resets the qliphoth counter and removes the loop sound.
    /// </summary>
    public override void ParamInit()
    {
        _isAttacking = false;
        _readyForAttack = false;
        _currentDestNode = null;
        _readyForEscape = false;
        _workOverTimer.StopTimer();

        model.ResetQliphothCounter();

        DefaultSoundDestroy();
    }

    /// <summary>
    /// Stops and destroys the sound object if it still exists; the reference is dropped in either
    /// case.
    /// </summary>
    private void DefaultSoundDestroy()
    {
        if (this._escapeDefaultSound != null)
        {
            if (this._escapeDefaultSound.gameObject != null)
            {
                _escapeDefaultSound.src.Stop();
                UnityEngine.Object.Destroy(this._escapeDefaultSound.gameObject);
            }

            this._escapeDefaultSound = null;
        }
    } 

    public override void OnStageStart()
    {
        ParamInit();
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        this._animScript = unit.animTarget as WraithAnim;
        this.AnimScript.SetScript(this);
    }

    public override bool HasRoomCounter()
    {
        return true;
    }

    public override void OnReturn()
    {
        ParamInit();
    }

    public override void ActivateQliphothCounter()
    {
        _readyForEscape = true;
    }

    /// <summary>
    /// Picks a start node that avoids sefira passages and assigns the creature to the sefira of
    /// that node's passage. It then starts roaming and allows an immediate first attack.
    /// </summary>
    public override void Escape()
    {
        MapNode node = GetRandomNode(true);
        model.Escape();
        model.SetCurrentNode(node);

        var sefira = SefiraManager.instance.GetSefira(node.GetAttachedPassage().GetSefiraName());
        model.sefira = sefira;
        model.sefiraNum = sefira.indexString;

        MakeMovement();
        this._readyForAttack = true;
        this._escapeDefaultSound = MakeSoundLoop("Default");
    }

    /// <summary>
    /// Looks the key up in the sound table; a missing key is logged and gives an empty string.
    /// </summary>
    private string GetAudioSrc(string key)
    {
        string src = string.Empty;
        if (!model.metaInfo.soundTable.TryGetValue(key, out src))
        {
            Debug.Log("Could not found wraith sound : " + key);
        }

        return src;
    }

    public override SoundEffectPlayer MakeSoundLoop(string src)
    {
        return base.MakeSoundLoop(GetAudioSrc(src));
    }

    /// <summary>
    /// Keeps the current destination until UniqueEscape clears it on arrival, and only issues a
    /// move when not already moving.
    /// </summary>
    public void MakeMovement()
    {
        if (this._currentDestNode == null)
        {
            _currentDestNode = GetRandomNode();
        }

        if (!movable.IsMoving())
        {
            model.MoveToNode(_currentDestNode);
        }
    }

    public void StopMovement()
    {
        model.ClearCommand();
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        _workOverTimer.StartTimer(_workOverTime);
    }

    public override void OnWorkClosed(UseSkill skill, int successCount)
    {
        base.OnWorkClosed(skill, successCount);

        if (this._workOverTimer.started)
            _workOverTimer.StopTimer();
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        if (oldState == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        // An activation during any state other than IDLE keeps the flag set, so the escape waits
        // until the creature becomes IDLE.
        if (_readyForEscape)
        {
            switch (this.model.state)
            {
                case CreatureState.IDLE:
                    this._readyForEscape = false;
                    Escape();
                    break;
            }
        }

        if (_workOverTimer.started)
        {
            if (_workOverTimer.RunTimer())
            {
                model.SubQliphothCounter();
            }
        }
    }

    /// <summary>
    /// On each tick the delay timer restores readiness, the attack timer lands the hit and starts
    /// the delay, and a ready creature with neighbours starts a new attack. A hit lands 0.2 seconds
    /// after StartAttack, and the next can start 1 second later.
    /// </summary>
    public override void UniqueEscape()
    {
        if (_attackDelayTimer.RunTimer())
        {
            _readyForAttack = true;
        }

        if (_attackTimer.RunTimer())
        {
            InvokeDamage(GetNearUnits());
            _isAttacking = false;
            _readyForAttack = false;
            _attackDelayTimer.StartTimer(_attackDelay);
        }

        if (!_isAttacking)
        {
            // Clearing the reached destination makes MakeMovement pick a new random node.
            if (this._currentDestNode != null && this._currentDestNode == this.movable.currentNode)
            {
                _currentDestNode = null;
            }

            if (_readyForAttack && currentPassage != null
                && GetNearUnits().Count > 0)
            {
                StartAttack();
            }
        }

        if (this.IsAttack || this._readyForAttack)
        {
            MakeMovement();
        }
    }

    /// <summary>
    /// Collects distinct attack-targetable units, other than itself, within 1 unit on the same
    /// passage. If an exception occurs it is logged and the units found so far are returned.
    /// </summary>
    List<UnitModel> GetNearUnits()
    {
        List<UnitModel> near = new List<UnitModel>();

        if (currentPassage == null)
        {
            return near;
        }

        try
        {
            var movables = currentPassage.GetEnteredTargets(movable);
            foreach (var mov in movables)
            {
                var unit = mov.GetUnit();
                if (near.Contains(unit))
                    continue;
                if (!unit.IsAttackTargetable())
                    continue;
                if (this.movable == mov)
                    continue;
                if (this.movable.GetDistanceDouble(mov) <= 1f)
                {
                    near.Add(unit);
                }
            }
        }
        catch(Exception ex)
        {
            Debug.LogError(ex);
        }

        return near;
    }

    void InvokeDamage(List<UnitModel> near)
    {
        foreach (var unit in near)
        {
            bool isWorker = unit is WorkerModel;
            unit.TakeDamage(model, damageInfo);

            var particle = DamageParticleEffect.Invoker(unit, damageInfo.type, model);

            // Only workers that died from this hit are hidden and given the kill effect and
            // sounds.
            if (!isWorker || !(unit as WorkerModel).IsDead())
            {
                continue;
            }
            KillWorker(unit as WorkerModel);
        }
    }

    void KillWorker(WorkerModel worker)
    {
        worker.GetWorkerUnit().gameObject.SetActive(false);
        this.AnimScript.MakeDeadEffect(worker);
        MakeSound(GetAudioSrc("Kill"));
        // Random.Range with ints excludes the upper bound, so the number added is 1 to 4.
        MakeSound("creature/BloodyTree/MustSee_Atk" + UnityEngine.Random.Range(1, 5));
    }

    /// <summary>
    /// Stops moving for the 0.2-second windup and marks the creature as attacking, so UniqueEscape
    /// neither moves nor starts another attack.
    /// </summary>
    void StartAttack()
    {
        StopMovement();
        _readyForAttack = false;
        _isAttacking = true;
        _attackTimer.StartTimer(_attackTime);
    }

    public override bool IsSensoredInPassage()
    {
        return false;
    }

    private MapNode GetRandomNode(bool removeSefira = false)
    {
        // With removeSefira, draws up to 10 random nodes looking for one whose passage is not a
        // sefira passage. If all 10 fail, the last node drawn is used.
        MapNode node = null;

        if (removeSefira)
        {
            int trialCount = 10;

            while (true)
            {
                --trialCount;
                node = MapGraph.instance.GetRoamingNodeByRandom(this.model.sefira.indexString);

                if (node.GetAttachedPassage().type != PassageType.SEFIRA)
                    break;
                if (trialCount == 0)
                    break;
            }
        }
        else
        {
            node = MapGraph.instance.GetRoamingNodeByRandom();
        }

        return node;
    }

    /// <summary>
    /// Returns false for the escape UI; the overrides below likewise return false for each kind of
    /// suppression.
    /// </summary>
    public override bool HasEscapeUI()
    {
        return false;
    }

    public override bool IsAutoSuppressable()
    {
        return false;
    }

    public override bool IsSuppressableByRoom()
    {
        return false;
    }

    public override bool IsIndirectSuppressable()
    {
        return false;
    }
}
