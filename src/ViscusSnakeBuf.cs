/*
 * Tracks a worker's progress through infestation stages, driven by timers. Init adds a hidden eye
 * sprite and starts the first stage timer, and FixedUpdate moves to the next level when that timer
 * finishes. Reaching SECOND restarts the timer and fades in the eye sprite. When the fade ends, a
 * gas effect is attached, and during SECOND movement is halved and the worker tries to infect
 * nearby workers through the owning ViscusSnake. Failed rolls are kept per worker in checkDic for
 * five seconds. Reaching THIRED hands the worker to an uncontrollable action that carries the
 * sprite and gas effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ViscusSnakeBuf : UnitBuf
{
    /// <summary>
    /// Stages only advance from FIRST to SECOND to THIRED. THIRED is final because IncreaseLevel
    /// does nothing for it and no timer is restarted.
    /// </summary>
    public enum Level
    {
        FIRST,
        SECOND,
        THIRED,
    }
    private const float _zero_min = 5f;
    private const float _zero_max = 10f;
    private const float _first_min = 30f;
    private const float _first_max = 40f;
    /// <summary>
    /// Local offset from the eye attach point at which the infested sprite sits.
    /// </summary>
    private static Vector3 effectPositionFix = new Vector3(0.126f, 0.187f, 0.01f);
    private const string _effectSpriteSrc = "Sprites/CreatureSprite/ViscusSnake/Viscusinfested";
    private const string _gasEffectSrc = "Effect/Creature/ViscusSnake/ViscusGas";
    private const string _infectionEffectSrc = "Effect/Creature/ViscusSnake/ViscusInfectionEffect";
    private const float infectionDist = 1f;
    private const float _infestedEffectTime = 5f;
    private const float _movementDebufRate = 0.5f;
    private ViscusSnakeBuf.Level _currentLevel;
    private ViscusSnake _snake;
    private SpriteRenderer renderer;
    private GameObject gasEffect;
    private Timer _increaseTimer = new Timer();
    private Timer _infestedEffectTimer = new Timer();
    /// <summary>
    /// Cooldown records for workers whose infection roll failed. The worker is the key, so each
    /// worker has at most one pending record, and records are removed only as they expire inside
    /// CheckNearWorker.
    /// </summary>
    private Dictionary<WorkerModel, ViscusSnakeBuf.InfectionCheckInfo> checkDic = new Dictionary<WorkerModel, ViscusSnakeBuf.InfectionCheckInfo>();
    /// <summary>
    /// The buf type set here is what HasUnitBuf checks in CheckNearWorker, so workers that already
    /// carry it are skipped there.
    /// </summary>
    public ViscusSnakeBuf(ViscusSnake script)
    {
        this._snake = script;
        this.type = UnitBufType.VISCUSSNAAKE_INFESTED;
        duplicateType = BufDuplicateType.ONLY_ONE;
    }
    /// <summary>
    /// Random length of the current stage in seconds. FIRST draws 5 to 10 and adds 4, giving 9 to
    /// 14 seconds (a draw of 7 gives 11). SECOND draws 30 to 40, and any other level gives 0.
    /// </summary>
    private float DurationTIme
    {
        get
        {
            if (this._currentLevel == ViscusSnakeBuf.Level.FIRST)
            {
                return UnityEngine.Random.Range(5f, 10f) + 4f;
            }
            if (this._currentLevel == ViscusSnakeBuf.Level.SECOND)
            {
                return UnityEngine.Random.Range(30f, 40f);
            }
            return 0f;
        }
    }
    private ParticleSystem gasSystem
    {
        get
        {
            return gasEffect.GetComponent<ParticleSystem>();
        }
    }
    /// <summary>
    /// For workers only, builds a sprite object parented to the eye attach point so it follows the
    /// head. It starts fully transparent until SECOND fades it in. Non-workers get no sprite but
    /// still start the stage timer.
    /// </summary>
    public override void Init(UnitModel model)
    {
        base.Init(model);
        if (model is WorkerModel)
        {
            WorkerModel workerModel = model as WorkerModel;
            GameObject gameObject = new GameObject("ViscusSnakeEffected_" + model.GetUnitName());
            SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
            Transform transform = gameObject.transform;
            Transform giftPos = workerModel.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.EYE);
            transform.SetParent(giftPos);
            transform.localPosition = ViscusSnakeBuf.effectPositionFix;
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;
            Color color = spriteRenderer.color;
            color.a = 0f;
            spriteRenderer.color = color;
            spriteRenderer.sprite = Resources.Load<Sprite>("Sprites/CreatureSprite/ViscusSnake/Viscusinfested");
            renderer = spriteRenderer;
        }
        // DurationTIme reads the level, which is still FIRST here, so the first stage lasts 9 to
        // 14 seconds.
        this._increaseTimer.StartTimer(this.DurationTIme);
    }
    /// <summary>
    /// Called when the stage timer finishes, moving the buf one level forward.
    /// </summary>
    private void IncreaseLevel()
    {
        switch (this._currentLevel)
        {
        case ViscusSnakeBuf.Level.FIRST:
            this._currentLevel = ViscusSnakeBuf.Level.SECOND;
            this._increaseTimer.StartTimer(DurationTIme);
            ViscusSnake.Log(string.Format("{0} is infest is first", model.GetUnitName()));
            // Starts the five-second timer that FixedUpdate uses for the sprite alpha; when it
            // ends, the gas effect is created.
            EnableEffect(5f);
            break;
        case ViscusSnakeBuf.Level.SECOND:
            this._currentLevel = ViscusSnakeBuf.Level.THIRED;
            ViscusSnake.Log(string.Format("{0} is infest is compeleted", model.GetUnitName()));
            // No new timer is started, so the worker stays in THIRED from here on.
            Transition();
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// Halves movement only during SECOND; FIRST and THIRED move at normal speed.
    /// </summary>
    public override float MovementScale()
    {
        if (this._currentLevel != ViscusSnakeBuf.Level.SECOND)
        {
            return 1f;
        }
        return 0.5f;
    }
    public void EnableEffect(float time)
    {
        _infestedEffectTimer.StartTimer(time);
    }
    public void SetInfestedSpriteAlpha(float a)
    {
        Color color = renderer.color;
        color.a = a;
        renderer.color = color;
    }
    /// <summary>
    /// Order matters: a level change is applied before the effect and infection checks, so the
    /// first tick of SECOND already spreads. For a dead worker every timer and check stops.
    /// </summary>
    public override void FixedUpdate()
    {
        if (model is WorkerModel && (model as WorkerModel).IsDead())
        {
            return;
        }
        if (this._increaseTimer.RunTimer())
        {
            IncreaseLevel();
        }
        if (_infestedEffectTimer.started)
        {
            // While the timer runs, alpha follows its Rate on each tick, giving a gradual fade-in.
            SetInfestedSpriteAlpha(_infestedEffectTimer.Rate);
            // On completion alpha is pinned to 1, the gas effect is created and the head is tinted
            // green.
            if (_infestedEffectTimer.RunTimer())
            {
                SetInfestedSpriteAlpha(1f);
                MakeViscusGasEffect();
                (model as WorkerModel).GetWorkerUnit().spriteSetter.SetHeadColor(Color.green);
            }
        }
        // Spreading happens only in SECOND; in other levels checkDic entries are not aged either.
        if (_currentLevel == ViscusSnakeBuf.Level.SECOND)
        {
            this.CheckNearWorker();
        }
        // Once the gas exists, its particles are rescaled every tick to match the worker's current
        // scale.
        if (gasEffect != null && this.gasSystem != null)
        {
            CheckGas();
        }
    }
    private void CheckGas()
    {
        ParticleSystem.MainModule main = gasSystem.main;
        ParticleSystem.ShapeModule shape = gasSystem.shape;
        float currentScale = model.GetMovableNode().currentScale;
        // MinMaxCurve is a struct copy, so it is edited and then written back through
        // main.startSize. With currentScale 2, particle sizes range from 1 to 2 and the emitter
        // shape becomes 2 by 2 by 3.
        ParticleSystem.MinMaxCurve startSize = main.startSize;
        startSize.constantMin = 0.5f * currentScale;
        startSize.constantMax = 1f * currentScale;
        main.startSize = startSize;
        Vector3 scale = shape.scale;
        scale.x = 1f * currentScale;
        scale.y = 1f * currentScale;
        scale.z = 1.5f * currentScale;
        shape.scale = scale;
    }
    /// <summary>
    /// Parents the gas prefab to the upper-body attach point with no offset, so the gas travels
    /// with the worker.
    /// </summary>
    private void MakeViscusGasEffect()
    {
        GameObject gameObject = Prefab.LoadPrefab("Effect/Creature/ViscusSnake/ViscusGas");
        gameObject.transform.SetParent((model as WorkerModel).GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.BODY_UP));
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localRotation = Quaternion.identity;
        gasEffect = gameObject;
    }
    /// <summary>
    /// Runs on each SECOND tick in two passes. It first ages cooldown records and drops expired
    /// ones, then rolls infection against workers on the same passage.
    /// </summary>
    public void CheckNearWorker()
    {
        MovableObjectNode movableNode = this.model.GetMovableNode();
        PassageObjectModel currentPassage = movableNode.currentPassage;
        List<ViscusSnakeBuf.InfectionCheckInfo> list = new List<ViscusSnakeBuf.InfectionCheckInfo>();
        foreach (ViscusSnakeBuf.InfectionCheckInfo current in this.checkDic.Values)
        {
            current.FixedUpdate();
            if (current.IsExpired)
            {
                list.Add(current);
            }
        }
        // Removal happens after the loop because a Dictionary cannot be modified while its Values
        // are being enumerated.
        foreach (ViscusSnakeBuf.InfectionCheckInfo current2 in list)
        {
            this.checkDic.Remove(current2.worker);
        }
        // With no passage there are no neighbours to check, but cooldowns were still aged above.
        if (currentPassage == null)
        {
            return;
        }
        MovableObjectNode[] enteredTargets = currentPassage.GetEnteredTargets(movableNode);
        List<WorkerModel> list2 = new List<WorkerModel>();
        MovableObjectNode[] array = enteredTargets;
        for (int i = 0; i < array.Length; i++)
        {
            MovableObjectNode movableObjectNode = array[i];
            if (movableObjectNode.GetUnit() is WorkerModel)
            {
                WorkerModel workerModel = movableObjectNode.GetUnit() as WorkerModel;
                // A worker can appear through more than one node, so list2 limits it to one roll
                // per tick.
                if (!list2.Contains(workerModel))
                {
                    list2.Add(workerModel);
                    if (!workerModel.HasUnitBuf(UnitBufType.VISCUSSNAAKE_INFESTED))
                    {
                        if (!this.checkDic.ContainsKey(workerModel))
                        {
                            // Only workers within 1 unit are rolled. A worker at 1.2 gets no
                            // cooldown record, so it is rolled as soon as it comes within range.
                            if (movableNode.GetDistanceDouble(workerModel.GetMovableNode()) <= 1f)
                            {
                                ViscusSnake.Log(this.model.GetUnitName() + " Check Infection " + workerModel.GetUnitName());
                                // On success the snake performs the infestation. On failure a
                                // five-second cooldown is recorded, so a worker who stays close is
                                // rolled again about every five seconds.
                                if (this.CheckInfection(workerModel))
                                {
                                    this._snake.InfestAgent(workerModel);
                                    MakeInfectionEffect(workerModel);
                                }
                                else
                                {
                                    ViscusSnakeBuf.InfectionCheckInfo value = new ViscusSnakeBuf.InfectionCheckInfo(workerModel);
                                    this.checkDic.Add(workerModel, value);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    public bool CheckInfection(WorkerModel worker)
    {
        return this._snake.CheckInfection(worker);
    }
    /// <summary>
    /// Only workers are converted. The worker stops its current action, loses control, and is then
    /// driven by an uncontrollable action that receives the eye sprite object and the gas particle
    /// system.
    /// </summary>
    private void Transition()
    {
        if (!(this.model is WorkerModel))
        {
            return;
        }
        WorkerModel workerModel = this.model as WorkerModel;
        workerModel.StopAction();
        workerModel.LoseControl();
        Uncontrollable_ViscusSnake action = new Uncontrollable_ViscusSnake(workerModel, this._snake, renderer.gameObject);
        workerModel.SetUncontrollableAction(action);
        action.SetParticle(this.gasEffect.GetComponent<ParticleSystem>());
    }
    private void MakeInfectionEffect(WorkerModel target)
    {
        GameObject gameObject = Prefab.LoadPrefab("Effect/Creature/ViscusSnake/ViscusInfectionEffect");
        Vector3 currentViewPosition = target.GetCurrentViewPosition();
        // The effect appears above the target's view position, one unit per unit of scale, so
        // scaled-up workers get it higher.
        currentViewPosition.y += target.GetMovableNode().currentScale * 1f;
        gameObject.transform.position = currentViewPosition;
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localRotation = Quaternion.identity;
        SoundEffectPlayer soundEffectPlayer = SoundEffectPlayer.PlayOnce("creature/ViscusSnake/Infest_Gas", target.GetCurrentViewPosition());
    }
    /// <summary>
    /// Destroys the gas object so its particles do not outlive the worker.
    /// </summary>
    public override void OnUnitDie()
    {
        base.OnUnitDie();
        if (gasEffect != null)
        {
            UnityEngine.Object.Destroy(gasEffect);
        }
    }
    /// <summary>
    /// Per-worker cooldown after a failed infection roll. It expires five seconds after creation,
    /// counted only while CheckNearWorker drives its FixedUpdate.
    /// </summary>
    public class InfectionCheckInfo
    {
        public WorkerModel worker;
        private Timer timer = new Timer();

        private bool _isExpired;

        private float CheckTime
        {
            get
            {
                return 5f;
            }
        }
        public bool IsExpired
        {
            get
            {
                return this._isExpired;
            }
        }
        public InfectionCheckInfo(WorkerModel worker)
        {
            this.worker = worker;
            this.timer.StartTimer(CheckTime);
        }
        /// <summary>
        /// Once the timer reports completion the record stays expired; the owner removes it rather
        /// than resetting it.
        /// </summary>
        public void FixedUpdate()
        {
            if (this.timer.RunTimer())
            {
                _isExpired = true;
            }
        }
    }
}
