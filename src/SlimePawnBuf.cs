/*
 * A status effect on a worker touched by a SlimeGirl. It attaches a sprite near the worker's eyes
 * and restores mental points every 5 seconds. It tints the head once the transform timer's rate
 * passes 0.8, and when that 100 to 120 second timer ends it adds a SlimeTransformBuf. Each fixed
 * step it also looks for workers within distance 1 in the same passage and spreads itself with a
 * 25% chance. checkDic keeps failed candidates out for 5 seconds. The buff removes itself when the
 * worker dies, cannot be controlled, has an unconAction or carries DEATH_ANGEL_BETRAYER.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlimePawnBuf : UnitBuf
{
    const float MENTAL_HEAL_TIME = 5f;
    /// <summary>
    /// Local offsets under the eye gift attach point; agents and other workers use different
    /// offsets.
    /// </summary>
    static Vector3 EFFECT_POS_AGENT = new Vector3(-0.107f, -0.533f, 0.01f);
    static Vector3 EFFECT_POS_OFFICER = new Vector3(0.095f, -0.573f, 0.01f);
    private const float _transformTimeMin = 100f;
    private const float _transformTimeMax = 120f;
    private const float _mentalHealMin = 10f;
    private const float _mentalHealMax = 10f;
    const float CHANGE_FACE_RATE = 0.8f;
    const float INFEST_DIST = 1f;
    const float INFEST_PROB = 0.25f;
    const string FACE_COLOR = "#CE6767FF";
    const string EFFECT_SPRITE_SRC = "Sprites/CreatureSprite/SlimeGirl/SlimePawnBuf";
    WorkerModel worker;
    SlimeGirl script;
    GameObject effect;
    bool faceChanged;
    Timer mentalHealTimer = new Timer();
    Timer transformTimer = new Timer();
    Dictionary<WorkerModel, InfestCheckInfo> checkDic = new Dictionary<WorkerModel, InfestCheckInfo>();

    public SlimePawnBuf(WorkerModel worker, SlimeGirl script)
    {
        this.worker = worker;
        this.script = script;
        this.type = UnitBufType.SLIMEGIRL_PAWN;
        this.duplicateType = BufDuplicateType.ONLY_ONE;
        // The heal timer starts at construction. An infinite remainTime means the buff ends only
        // through Destroy.
        mentalHealTimer.StartTimer(MENTAL_HEAL_TIME);
        remainTime = float.PositiveInfinity;
    }

    static float TransformTime => UnityEngine.Random.Range(_transformTimeMin, _transformTimeMax);
    /// <summary>
    /// Minimum and maximum are both 10, so every heal restores 10.
    /// </summary>
    private static float MentalHealValue => UnityEngine.Random.Range(_mentalHealMin, _mentalHealMax);

    public override void Init(UnitModel model)
    {
        base.Init(model);
        if (worker != null)
        {
            // The sprite object is created only when there is a worker, and its name includes the
            // unit name.
            effect = new GameObject("SlimeGirlEffected_" + model.GetUnitName());
            var spriteRenderer = effect.AddComponent<SpriteRenderer>();

            var effectTransform = effect.transform;

            var giftPos = worker.GetWorkerUnit().spriteSetter.GetGiftPos(EGOgiftAttachRegion.EYE);
            effectTransform.SetParent(giftPos);
            effectTransform.localPosition = worker is AgentModel ? EFFECT_POS_AGENT : EFFECT_POS_OFFICER;

            effectTransform.localScale = Vector3.one * 0.3f;
            effectTransform.localRotation = Quaternion.identity;
            spriteRenderer.sprite = Resources.Load<Sprite>(EFFECT_SPRITE_SRC);
        }
        // Each buff rolls its own transform delay between 100 and 120 seconds when it is
        // initialised.
        transformTimer.StartTimer(TransformTime);
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // Any of these conditions ends the buff before the timers run. The sprite is destroyed,
        // the head colour is reset to white, and the buff removes itself.
        if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER)
            || worker.CannotControll()
            || worker.unconAction != null
            || worker.IsDead())
        {
            if (effect != null)
            {
                UnityEngine.Object.Destroy(effect);
            }

            worker.GetWorkerUnit().spriteSetter.SetHeadColor(Color.white);
            Destroy();
            return;
        }

        if (mentalHealTimer.RunTimer())
        {
            // MentalHeal restarts its own timer, which makes the heal repeat every 5 seconds.
            MentalHeal();
        }

        // faceChanged latches, so the tint is applied on one tick only.
        if (!faceChanged && transformTimer.GetRate() > CHANGE_FACE_RATE)
        {
            faceChanged = true;
            ChangeFace();
        }

        if (transformTimer.RunTimer())
        {
            // Transform checks for an existing transform buff, so repeated calls add it once.
            Transform();
        }

        CheckNearWorker();
    }

    void MentalHeal()
    {
        mentalHealTimer.StartTimer(MENTAL_HEAL_TIME);
        if (worker != null)
        {
            worker.RecoverMental(MentalHealValue);
        }
    }

    void ChangeFace()
    {
        if (worker != null)
        {
            Color newColor = Color.white;
            // The head colour is parsed from a hex string and passed to the worker's sprite
            // setter.
            ColorUtility.TryParseHtmlString(FACE_COLOR, out newColor);
            worker.GetWorkerUnit().spriteSetter.SetHeadColor(newColor);
        }
    }

    public void Transform()
    {
        if (!worker.HasUnitBuf(UnitBufType.SLIMEGIRL_TRANSFORM))
        {
            worker.AddUnitBuf(new SlimeTransformBuf(worker, script));
        }
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        Destroy();
    }

    public void CheckNearWorker()
    {
        var myNode = model.GetMovableNode();
        var passage = myNode.currentPassage;

        var removeList = new List<InfestCheckInfo>();
        // Expired cooldowns are collected first and removed afterwards, because removing from a
        // Dictionary while enumerating it throws InvalidOperationException.
        foreach (var entry in checkDic.Values)
        {
            entry.FixedUpdate();
            if (entry.IsExpired)
            {
                removeList.Add(entry);
            }
        }
        foreach (var info in removeList)
        {
            checkDic.Remove(info.worker);
        }

        // Without a passage no spreading happens, but the cooldowns above still count down.
        if (passage == null)
        {
            return;
        }

        var list = passage.GetEnteredTargets(myNode);
        var checkWorkers = new List<WorkerModel>();
        // The same worker can appear under several nodes; checkWorkers makes sure each is examined
        // once.
        foreach (var node in list)
        {
            if (node.GetUnit() is WorkerModel)
            {
                var agent = node.GetUnit() as WorkerModel;
                if (checkWorkers.Contains(agent))
                {
                    continue;
                }
                checkWorkers.Add(agent);
                if (agent == null)
                {
                    continue;
                }
                if (agent.IsDead())
                {
                    continue;
                }
                // Workers already tied to the slime, or carrying the betrayer buff, are never
                // infected.
                if (agent.HasUnitBuf(UnitBufType.SLIMEGIRL_LOVER))
                {
                    continue;
                }
                if (agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                {
                    continue;
                }
                if (agent.HasUnitBuf(UnitBufType.SLIMEGIRL_PAWN))
                {
                    continue;
                }
                if (agent.HasUnitBuf(UnitBufType.SLIMEGIRL_TRANSFORM))
                {
                    continue;
                }
                if (checkDic.ContainsKey(agent))
                {
                    continue;
                }
                // Example: a worker at distance 0.8 rolls 0.3 and fails. It goes into checkDic and
                // is skipped until its 5-second record expires, then it is rolled again.
                if (myNode.GetDistanceDouble(agent.GetMovableNode()) <= INFEST_DIST)
                {
                    if (CheckInfest(agent))
                    {
                        Infest(agent);
                    }
                    else
                    {
                        var info = new InfestCheckInfo(agent);
                        checkDic.Add(agent, info);
                    }
                }
            }
        }
    }

    void Infest(WorkerModel target)
    {
        if (worker != null)
        {
            // The infection effect plays on the spreading worker, not on the newly infected one.
            SlimeCreature.Effect.MakeEffect(SlimeCreature.Effect.PAWN_INFEST, worker.GetWorkerUnit().gameObject);
        }
        // The new buff is tied to the same parent, so infections keep spreading in a chain.
        target.AddUnitBuf(new SlimePawnBuf(target, script));
    }

    bool CheckInfest(WorkerModel target)
    {
        if (target.CannotControll())
        {
            return false;
        }
        if (target.unconAction != null)
        {
            return false;
        }
        // Returns false when the roll is at or above 0.25, so infection succeeds on roughly 25%
        // of rolls.
        if (UnityEngine.Random.value >= INFEST_PROB)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// A 5-second cooldown record for one worker that failed the infection roll. CheckNearWorker
    /// advances it each step and drops it once IsExpired turns true.
    /// </summary>
    public class InfestCheckInfo
    {
        const float _checkTime = 5f;
        bool _isExpired;
        Timer timer = new Timer();
        public WorkerModel worker;

        public InfestCheckInfo(WorkerModel worker)
        {
            this.worker = worker;
            timer.StartTimer(CheckTime);
        }

        float CheckTime => _checkTime;

        public bool IsExpired => _isExpired;

        public void FixedUpdate()
        {
            if (timer.RunTimer())
            {
                _isExpired = true;
            }
        }
    }
}
