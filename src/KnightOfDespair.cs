/*
 * Runs a creature that blesses a worker after a work session ends in a good mood and turns into an
 * escaped attacker when that worker is endangered. The blessing path is OnSkillGoalComplete, then
 * CheckBless and ActivateBless, with OnBlessAnimEnded applying the buf. OnBlessedWorkerEndangered
 * and OnTransformEnded then lead to Escape. Once escaped, UniqueEscape runs the loop on every
 * update: it repeats the ambient sound, counts down to teleports, roams or attacks, and recycles
 * swords. The four sword slots move between _currentAttackAnimIndex (ready) and renableList
 * (cooling down), so at most four swords are out at once. ParamInit clears the shared flags and
 * timers whenever the creature is reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KnightOfDespair : CreatureBase
{
    /// <summary>
    /// Cooldown record for one thrown sword; index is the 1-based sword slot that CheckSword hands
    /// back to the ready queue once expired is set.
    /// </summary>
    class SwordRenable
    {
        public bool expired = false;
        public Timer timer = new Timer();
        public int index = -1;

        public SwordRenable(int index)
        {
            this.index = index;
            timer.StartTimer(4 );
        }

        /// <summary>
        /// Called from CheckSword on each UniqueEscape update; expired becomes true once the timer
        /// started with 4 reports done.
        /// </summary>
        public void FixedUpdate()
        {
            if (timer.RunTimer())
            {
                expired = true;
            }
        }
    }
     
    /// <summary>
    /// Unity rich-text color tag so these lines stand out in the console.
    /// </summary>
    static string LogPrefix = "<color=#1144FF>[Knight Of Despair]</color> ";
    private static int[] DefaultAttackIndex = new int[] { 1, 2, 3, 4 };
    /// <summary>
    /// One shared damage value for every sword hit: 50 of type P.
    /// </summary>
    private static DamageInfo Damageinfo = new DamageInfo(RwbpType.P, 50f);
    public const string damageEffectSrc = "Effect/Creature/KnightOfDespair/Spade";
    public const string blessEffectSrc = "Effect/Creature/KnightOfDespair/KnightBufAurora";
    public const string TeleportDisappearEffect = "Effect/Creature/MagicalGirl/Disappear";
    public const string TeleportAppearEffect = "Effect/Creature/MagicalGirl/Appear";

    public const string SoundKey_Bless = "Bless";
    public const string SoundKey_Change_1 = "Change_1";
    public const string SoundKey_Change_2 = "Change_2";
    public const string SoundKey_Default = "Default";
    public const string SoundKey_Blink_1 = "Blink_1";
    public const string SoundKey_Blink_2 = "Blink_2";
    public const string SoundKey_Attack = "Attack";
    public const string SoundKey_Dead = "Dead";
    public const string SoundKey_Aura = "Aura";

    const float _teleportDelayMin = 15f;
    const float _teleportDelayMax = 30f;
    const float _attackDelayMin = 2f;
    const float _attackDelayMax = 3f;
    const float _escapeSoundFreqMin = 30;
    const float _escapeSoundFreqMax = 40;

    /// <summary>
    /// Flags shared between the per-update loop and the public callbacks; the spelling of
    /// _isAtttackig is used as is everywhere.
    /// </summary>
    bool _isBlessing = false;
    bool _isTeleporting = false;
    bool _readyForTeleport = false;
    bool _isAtttackig = false;
    bool _isMoving = false;

    Timer _teleportTimer = new Timer();
    /// <summary>
    /// Short pause after arriving from a teleport; when it runs out, _teleportTimer is restarted
    /// with a fresh random delay.
    /// </summary>
    Timer _teleportAfterDelay = new Timer();
    Timer _attackDelayTimer = new Timer();
    Timer _escapeSoundTimer = new Timer();


    UnitModel _currentTarget = null;
    WorkerModel _blessedWorker = null;

    Queue<int> _currentAttackAnimIndex = new Queue<int>();
    List<SwordRenable> renableList = new List<SwordRenable>();

    MapNode _currentDestNode;
    MapNode _currentTeleportNode = null;
    SoundEffectPlayer _escapeDefaultSound;

  

    public UnitModel CurrentTarget { get { return _currentTarget; } }
    public WorkerModel BlessedWorker { get { return _blessedWorker;  } }

    /// <summary>
    /// Each read draws a new random value between 15 and 30, so consecutive teleports get different
    /// waits.
    /// </summary>
    private float TeleportDelay { get { return UnityEngine.Random.Range(_teleportDelayMin, _teleportDelayMax); } }

    private float AttackDelay { get { return UnityEngine.Random.Range(_attackDelayMin, _attackDelayMax); } }

    UnityEngine.GameObject blessEffect = null;


    /// <summary>
    /// Draws without replacement from {1,2,3,4} to build a random order. Example: picking 3 leaves
    /// [1,2,4], picking 1 leaves [2,4], and so on, giving e.g. [3,1,4,2]. Each value appears
    /// exactly once.
    /// </summary>
    List<int> GetAttackIndex()
    {
        var l = new List<int>(DefaultAttackIndex);

        List<int> shuffled = new List<int>();

        for (int i = 0; i < 4; ++i)
        {
            var index = l[UnityEngine.Random.Range(0, l.Count)];
            shuffled.Add(index);
            l.Remove(index);
        }

        l = shuffled;
        return l;
    }

    public static void Log(string log)
    {
        UnityEngine.Debug.Log(LogPrefix+log);
    }

    
    public KnightOfDespairAnim AnimScript { get { return Unit.animTarget as KnightOfDespairAnim; } }

    public override void OnViewInit(CreatureUnit unit)
    {
        this.AnimScript.SetScript(this);
    }

    /// <summary>
    /// Stage start and release both fully reset state, so nothing carries over between stages.
    /// </summary>
    public override void OnStageStart()
    {
        ParamInit();
    }

    public override void OnStageRelease()
    {
        ParamInit();
    }

    public override void OnSkillGoalComplete(UseSkill skill)
    {
        // Only one worker can hold the blessing; CheckBless also rejects dead, panicking or crazy
        // agents.
        if (CheckBless(skill))
        {
            Log(SoundKey_Bless + skill.agent.GetUnitName());
            ActivateBless(skill.agent);
        }
    }

    /// <summary>
    /// Shared reset used on stage start and release, on suppression and by ClearBlessed. It stops
    /// all teleport and sound timers and destroys the looping escape sound's object.
    /// </summary>
    public override void ParamInit()
    {
        _isBlessing = false;
        _readyForTeleport = false;
        _isTeleporting = false;
        _isAtttackig = false;
        _isMoving = false;
        _blessedWorker = null;
        _currentTeleportNode = null;
        _currentTarget = null;
        _teleportAfterDelay.StopTimer();
        _teleportTimer.StopTimer();
        _escapeSoundTimer.StopTimer();

        if(_escapeDefaultSound != null )
        {
            if (_escapeDefaultSound.gameObject != null)
            {
                GameObject.Destroy(_escapeDefaultSound.gameObject);
            }
            _escapeDefaultSound = null;
        }

        renableList.Clear();


        if(blessEffect != null)
        {
            GameObject.Destroy(blessEffect);
        }
    }

    private bool CheckBless(UseSkill skill)
    {
        if(BlessedWorker != null)
        {
            return false;
        }

        if(skill.agent.IsDead() || skill.agent.IsPanic() || skill.agent.IsCrazy())
        {
            return false;
        }
        // The blessing needs the session's feeling state to be exactly GOOD; any other state
        // yields no blessing.
        return skill.GetCurrentFeelingState() == CreatureFeelingState.GOOD;  
    }

    private void ActivateBless(WorkerModel target)
    {
        if(BlessedWorker != null)
        {
            return;
        }

        _blessedWorker = target;

        AnimScript.SetNormalAnim(KnightOfDespairAnim.AnimKey.BLESS);


        // Work is paused and the room's work description stopped while the bless animation plays;
        // IsActivatedWorkDesc reports false until _isBlessing is cleared.
        model.currentSkill.PauseWorking();
        model.Unit.room.StopWorkDesc();
        _isBlessing = true;

        // The aura prefab is placed at the worker's view position with neutral scale and rotation,
        // then kept in blessEffect so it can be destroyed when the blessing ends.
        var effect = Prefab.LoadPrefab(KnightOfDespair.blessEffectSrc);
        effect.transform.position = target.GetCurrentViewPosition();
        effect.transform.localScale = Vector3.one;
        effect.transform.localRotation = Quaternion.identity;

        blessEffect = effect;
        MakeSound(SoundKey_Aura, movable.GetCurrentViewPosition());
    }


    /// <summary>
    /// Public callback for the end of the bless animation. It gives the worker the buf in both the
    /// model and the worker unit view (with the anim script's bufUnit), then resumes the paused
    /// work.
    /// </summary>
    public void OnBlessAnimEnded()
    {
        KnightOfDespairBuf buf = new KnightOfDespairBuf(this);
        _blessedWorker.AddUnitBuf(buf);

        MakeBlessSound();

        _blessedWorker.GetWorkerUnit().AddUnitBuf(buf, AnimScript.bufUnit, true);



        model.currentSkill.ResumeWorking();
        Log("Bless Ended");
        _isBlessing = false;

        if (blessEffect != null)
        {
            GameObject.Destroy(blessEffect);
            blessEffect = null;
        }
    }

    /// <summary>
    /// Only starts the TRANSFORM animation and sound; the actual escape happens later in
    /// OnTransformEnded.
    /// </summary>
    public void OnBlessedWorkerEndangered()
    {
        Log("Bless Target Endangered");
        AnimScript.SetNormalAnim(KnightOfDespairAnim.AnimKey.TRANSFORM);
        MakeSound(SoundKey_Change_1, movable.GetCurrentViewPosition());
    }

    public void ClearBlessed()
    {
        ParamInit();
    }

    public void OnTransformEnded()
    {
        Escape();
    }

    /// <summary>
    /// Enters the escaped state. It starts roaming, arms the first teleport countdown and refills
    /// the ready queue with all four sword slots in a new random order. It also starts the looping
    /// ambient sound.
    /// </summary>
    public override void Escape()
    {
        model.Escape();    
        MakeRandomMovement();
        _teleportTimer.StartTimer(TeleportDelay);

        _currentAttackAnimIndex.Clear();
        foreach(var i in GetAttackIndex())
        {
            _currentAttackAnimIndex.Enqueue(i);
        }

        MakeDefaultSound();
    }

    private void MakeDefaultSound()
    {
        // The sound object is parented to the anim transform so it follows the creature as it
        // moves. The timer picks a random 30–40 until the next repeat in UniqueEscape.
        _escapeDefaultSound = MakeSound(SoundKey_Default, movable.GetCurrentViewPosition());
  
        _escapeDefaultSound.transform.SetParent(AnimScript.transform);
        _escapeSoundTimer.StartTimer(UnityEngine.Random.Range(_escapeSoundFreqMin, _escapeSoundFreqMax));
    }

    private void ResetState()
    {
        AnimScript.ResetAnim();
    }

    public override void OnSuppressed()
    {
        ParamInit();
    }

    /// <summary>
    /// A new destination is drawn only when there is none or the current one has been reached. A
    /// move command is issued only while not already moving, so calling this every update does not
    /// restart the path.
    /// </summary>
    private void MakeRandomMovement()
    {

        bool getDestination = false;
        if (_currentDestNode == null)
        {
            getDestination = true;
        }
        else if (movable.currentNode == _currentDestNode)
        {
            getDestination = true;
        }
        
        if(getDestination)
        {
            _currentDestNode = GetRandomDestination();
        }


        if( _currentDestNode != null)
        {
            if (movable.IsMoving() == false)
            {
                model.MoveToNode(_currentDestNode);
                _isMoving = true;
            }
        }
    }

    /// <summary>
    /// Without clearDest the old destination stays, so MakeRandomMovement resumes toward it after
    /// an attack; teleporting passes true because the old path no longer applies.
    /// </summary>
    private void StopMovement(bool clearDest = false)
    {
        if(clearDest)
        {
            _currentDestNode = null;
        }
        model.ClearCommand();
        _isMoving = false;
    }

    private void StartTeleport()
    {
        // StopAttack also starts the attack delay, so the creature waits a little after arriving
        // before it attacks again.
        StopAttack();
        StopMovement(true);
        var node = GetRandomDestination();
        AnimScript.SetNormalAnim(KnightOfDespairAnim.AnimKey.TELEPORT);
        _isTeleporting = true;
        _readyForTeleport = false;
        _currentTeleportNode = node;

        MakeSound(SoundKey_Blink_1, movable.GetCurrentViewPosition());
    }

    /// <summary>
    /// Public callback at the teleport point of the animation. It moves the model to the chosen
    /// node and updates sefira and sefiraNum from that node's passage. The 1-long delay then leads
    /// to the next teleport countdown.
    /// </summary>
    public void OnTeleport()
    {
        model.SetCurrentNode(_currentTeleportNode);
        _isTeleporting = false;
        _teleportAfterDelay.StartTimer(1);
        var sefira = SefiraManager.instance.GetSefira(_currentTeleportNode.GetAttachedPassage().GetSefiraName());
        model.sefira = sefira;
        model.sefiraNum = sefira.indexString;

        _currentTeleportNode = null;

        MakeSound(SoundKey_Blink_2, movable.GetCurrentViewPosition());

    }

    /// <summary>
    /// Tries up to 10 random roaming nodes and stops at the first one outside the current passage.
    /// If all 10 share the passage, the last one drawn is returned.
    /// </summary>
    private MapNode GetRandomDestination()
    {
        MapNode destination = null;

        for (int i = 0; i < 10; ++i)
        {
            destination = MapGraph.instance.GetRoamingNodeByRandom();
            if(destination.GetAttachedPassage() != currentPassage)
            {
                break;
            }
        }


        return destination;
    }

    public override bool IsActivatedWorkDesc()
    {
        return !_isBlessing;
    }

    /// <summary>
    /// Turns to face the target: RIGHT unless the target's x is smaller than the creature's. It
    /// then uses the next ready sword slot and starts its cooldown record. With an empty queue it
    /// returns before setting _isAtttackig, so the loop simply tries again on a later update.
    /// </summary>
    public void StartAttack(UnitModel mainTarget)
    {
        int attackIndex = -1;


        if (_currentAttackAnimIndex.Count == 0)
        {
            return;
        }

        var targetDirection = UnitDirection.RIGHT;
        var targetPos = mainTarget.GetCurrentViewPosition();

        if(targetPos.x < movable.GetCurrentViewPosition().x)
        {
            targetDirection = UnitDirection.LEFT;
        }

        movable.SetDirection(targetDirection);

        attackIndex = _currentAttackAnimIndex.Dequeue();
        AnimScript.SetAttackAnim(attackIndex);

        SwordRenable r = new SwordRenable(attackIndex);

        renableList.Add(r);


        _currentTarget = mainTarget;
        _isAtttackig = true;
        Log("Sword : " + attackIndex);

    }


    void StopAttack()
    {
        AttackEnd();
    }
    /// <summary>
    /// Also restarts the attack delay with a random 2–3, during which the loop neither attacks nor
    /// roams.
    /// </summary>
    public void AttackEnd()
    {
        _currentTarget = null;
        _isAtttackig = false;
        _attackDelayTimer.StartTimer(AttackDelay);

    }

    /// <summary>
    /// Per-update escape loop: ambient sound repeat, nearby-worker check, teleport countdowns and
    /// then, unless teleporting, the attack-or-roam decision. Sword cooldowns are advanced at the
    /// end.
    /// </summary>
    public override void UniqueEscape()
    {
        var nearTargets = GetNearTargets();


        if (_escapeSoundTimer.RunTimer())
        {
            MakeDefaultSound();
        }
        
        model.CheckNearWorkerEncounting();

        // The started check means the post-teleport delay is only polled after OnTeleport has
        // armed it.
        if(_teleportAfterDelay.started && _teleportAfterDelay.RunTimer())
        {
            _teleportTimer.StartTimer(TeleportDelay);
        }

        if (_teleportTimer.RunTimer())
        {
            _readyForTeleport = true;
        }

        // A due teleport waits while an attack is in progress; _readyForTeleport stays set until
        // StartTeleport clears it.
        if (_readyForTeleport && IsTeleportable())
        {
            StartTeleport();
        }

        if (_isTeleporting == false)
        {
            // While the attack delay timer is started, neither attacking nor roaming happens; the
            // RunTimer call only advances it.
            if(_attackDelayTimer.started)
            {
                
                if (_attackDelayTimer.RunTimer())
                {
                }
            }
            else
            {
                if(nearTargets.Count > 0)
                {
                    if (_isMoving)
                    {
                        // Movement stops without clearing the destination, so roaming can resume
                        // toward the same node later.
                        StopMovement();
                    }
                  


                    if (_isAtttackig == false)
                    {
                        // The target is chosen uniformly from the nearby targets, which are
                        // already deduplicated.
                        StartAttack(nearTargets[UnityEngine.Random.Range(0, nearTargets.Count)]);
                    }
                }
                else
                {
                    MakeRandomMovement();
                }
            }
        }

        CheckSword();
    }

    /// <summary>
    /// Expired swords are collected first and removed afterwards, because removing from renableList
    /// inside its own foreach would throw.
    /// </summary>
    void CheckSword()
    {
        List<SwordRenable> removeList = new List<SwordRenable>();
       
        foreach (var sword in renableList)
        {
            sword.FixedUpdate();
            if (sword.expired)
                removeList.Add(sword);
        }

        foreach (var remove in removeList)
        {
            this.renableList.Remove(remove);
            _currentAttackAnimIndex.Enqueue(remove.index);
            // Sword indices are 1-based and Swords is 0-based: slot 3 maps to Swords[2]. Its
            // effect is re-enabled to show the sword is ready again.
            AnimScript.Swords[remove.index - 1].SetActiveEffect(0.3f, true);
            Log(remove.index + " Enable");
        }
    }

    private bool IsTeleportable()
    {
        return !_isAtttackig;
    }


    

    /// <summary>
    /// Public callback when a sword is released. It spawns a projectile view at the held sword
    /// renderer's position and rotation and sends it toward the current target's movable node.
    /// OnSwordArrived runs on arrival.
    /// </summary>
    public void OnThrowSword(KnightOfDespairSword sword)
    {
        sword.OnThrow(CurrentTarget);

        var t = GameObject.Instantiate(AnimScript.Throwed);

        ProjectileModel proj = new ProjectileModel(model, 100f);

        KnightOfDespiarThrowedSword unit = t.GetComponent<KnightOfDespiarThrowedSword>();

        proj.SetUnit(unit);
        unit.Init(proj);

        unit.UpdateViewPosition();

        var viewT = sword.renderer.transform;
     
        unit.transform.position = movable.GetCurrentViewPosition();

        unit.rootGameObject.transform.position = viewT.transform.position;
        unit.rootGameObject.transform.rotation = viewT.transform.rotation;

        unit.UpdateViewPosition();

        unit.SetTarget(CurrentTarget);

        proj.SetMoveCompeleteCommand(OnSwordArrived);
        proj.MoveToMovable(CurrentTarget.GetMovableNode());


    }

    public void OnSwordArrived(ProjectileModel proj)
    {
        KnightOfDespiarThrowedSword unit = proj.unit as KnightOfDespiarThrowedSword;
        unit.Unmasked.gameObject.SetActive(false);

        // The special dead scene is set before damage, so a kill from this hit uses the knight's
        // death animation.
        if(unit.Target is WorkerModel)
        {
            (unit.Target as WorkerModel).SetSpecialDeadScene(WorkerSpine.AnimatorName.KnightOfDespairDead, false, true);
        }

        unit.Target.TakeDamage(model, Damageinfo);

        DamageParticleEffect.Invoker(unit.Target, Damageinfo.type, model);
        MakeSound(SoundKey_Attack, unit.Target.GetCurrentViewPosition());

        var effect = Prefab.LoadPrefab(KnightOfDespair.damageEffectSrc);

        var targetPos = unit.Target.GetCurrentViewPosition();
        // Lifts and scales the hit effect by the target's node scale; at scale 0.8 the effect sits
        // 0.8 above the target and uses scale 0.8.
        targetPos.y += 1.0f * unit.Target.GetMovableNode().currentScale;

        var scale = 1.0f * unit.Target.GetMovableNode().currentScale * Vector3.one;
        effect.transform.position = targetPos;
        effect.transform.localScale = scale;

        var direction = UnitDirection.RIGHT;
        var pos = movable.GetCurrentViewPosition();

        // A creature at x=5 hitting a target at x=2 (pos.x >= target x) gives LEFT and a rotation
        // of (-45,90,0); a target to the right gets (-135,90,0).
        if(pos.x >= unit.Target.GetCurrentViewPosition().x)
        {
            direction = UnitDirection.LEFT;
        }

        var eulerAngle = new Vector3(-135, 90, 0);
        if (direction == UnitDirection.LEFT)
        {
            eulerAngle = new Vector3(-45, 90, 0);
        }
        effect.transform.localRotation = Quaternion.Euler(eulerAngle);
        

        if (unit.Target is WorkerModel)
        {
            // A dead worker keeps the special dead scene; a surviving one has it reset so a later
            // unrelated death plays normally.
            if((unit.Target as WorkerModel).IsDead())
            {
                Log("Make Deadscene");
                proj.DestroyUnit();
                return;
            }

            {
                var workerUnit = (unit.Target as WorkerModel).GetWorkerUnit();
                proj.DestroyUnit();
                (unit.Target as WorkerModel).ResetSpecialDeadScene();
            }
        }
        else
        {
            proj.DestroyUnit();
        }

        unit.IsArrived = true;
       
    }

    /// <summary>
    /// Collects attack-targetable units standing in the same passage; with no current passage the
    /// list is empty, which makes the loop roam instead.
    /// </summary>
    private List<UnitModel> GetNearTargets()
    {
        var list = new List<UnitModel>();
        
        if(currentPassage == null)
        {
            return list;
        }
        
        var targets = currentPassage.GetEnteredTargets(movable);
        foreach(var targetNode in targets)
        {
            var target = targetNode.GetUnit();

            {
                if(target.IsAttackTargetable() == false)
                {
                    continue;
                }

                // Duplicates are skipped so a unit reached through several nodes is not more
                // likely to be picked.
                if(list.Contains(target))
                {
                    continue;
                }

                list.Add(target);
            }
        }
        return list;
    }

    public override bool OnAfterSuppressed()
    {
        // Particle size follows the creature's current scale before the DEAD animation plays.
        var scale = movable.currentScale;
        AnimScript.EvalulateParticleSize(scale);

        AnimScript.SetNormalAnim(KnightOfDespairAnim.AnimKey.DEAD);
        MakeSound(SoundKey_Dead, movable.GetCurrentViewPosition());

        return true;
    }

    public override void OnReturn()
    {
        ResetState();
    }


    /// <summary>
    /// Plays a sound from the creature's sound table once at pos; when the lookup gives an empty
    /// source, nothing plays and null is returned.
    /// </summary>
    public SoundEffectPlayer MakeSound(string key, Vector3 pos)
    {

        SoundEffectPlayer player = null;

        string src = string.Empty;
        src = GetSoundSrc(key);

        if (!string.IsNullOrEmpty(src))
        {
            player = SoundEffectPlayer.PlayOnce(src, pos);
        }

        return player;
    }

    public void MakeBlessSound()
    {
        MakeSound(SoundKey_Bless, movable.GetCurrentViewPosition());
    }

    public string GetSoundSrc(string key)
    {
        string src = string.Empty;
        // A key missing from the table is only logged here.
        if (!model.metaInfo.soundTable.TryGetValue(key, out src))
        {
            UnityEngine.Debug.Log("Failed To load Sound src : " + key);
        }
        return src;
    }

    public void MakeDeadSound()
    {
        // Unity's integer Random.Range excludes the upper bound, so this is spear1 or spear2.
        var src = "Weapons/spear" + UnityEngine.Random.Range(1, 3);
        SoundEffectPlayer.PlayOnce(src, movable.GetCurrentViewPosition());
    }

    public override bool HasRoomCounter()
    {
        return false;
    }
}
