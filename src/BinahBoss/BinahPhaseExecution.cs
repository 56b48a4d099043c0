/*
 * Drives the boss through three phases. Each phase object sets the boss's phase when it is
 * constructed, lists which overload types it may roll, and answers GetNextAction whenever the boss
 * needs a new action. The shared overloadTimer gates overloads. While it is started or an overload
 * is active, GetNextAction returns ordinary attacks aimed at a random nearby unit. Otherwise it
 * queues an overload activation and a movement and returns a BlackThron. OnOverloadEnd restarts a
 * 60-second cooldown that each phase's FixedUpdate advances. The third phase adds eight-column
 * attacks with their own cooldown, plus a 70-second timer that forces the column sequence to
 * restart.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{
    public abstract class BinahPhaseExecution
    {
        public BinahCoreScript binah;
        /// <summary>
        /// Set false by HaltOverload and true by StartTimer.
        /// </summary>
        public bool overloadActivated = true;
        /// <summary>
        /// Cooldown between overloads; while it is started, GetNextAction never queues a new
        /// overload.
        /// </summary>
        public Timer overloadTimer = new Timer();

        /// <summary>
        /// Overload types this phase may roll; each phase constructor fills it, and it is passed to
        /// BinahOverloadActivation as an array.
        /// </summary>
        public List<OverloadType> overloadTypeList = new List<OverloadType>();

        public BinahPhaseExecution(BinahCoreScript binah)
        {
            this.binah = binah;
        }

        /// <summary>
        /// Together with overloadTimer.started, this decides whether GetNextAction queues a new
        /// overload.
        /// </summary>
        public bool BinahHasOverload => binah.HasOverload();

        public abstract void FixedUpdate();
        public abstract void Update();
        public abstract void OnPrevSuppressed();
        public abstract BinahAction GetNextAction(List<UnitModel> near);


        /// <summary>
        /// 빠진우주 활성화를 일시적으로 정지
        /// </summary>
        public virtual void HaltOverload()
        {
            overloadActivated = false;
            overloadTimer.StopTimer();
        }
        /// <summary>
        /// 빠진우주 활성화를 일시적으로 정지해제
        /// </summary>
        public virtual void StartTimer(float time)
        {
            overloadTimer.StartTimer(time);
            overloadActivated = true;
        }
        /// <summary>
        /// overloadTypeList에서 활성화될 빠진우주 종류를 무작위로 선택
        /// </summary>
        public virtual OverloadType GetOverloadType()
        {
            // Random.Range with int arguments excludes the upper bound, so indexes 0 to Count - 1
            // are drawn. An empty list yields index 0, the indexer throws, and the catch turns
            // that into GOLDEN.
            try
            {
                return overloadTypeList[UnityEngine.Random.Range(0, overloadTypeList.Count)];
            }
            catch(System.Exception)
            {
                return OverloadType.GOLDEN;
            }

        }
        /// <summary>
        /// 빠진우주가 끝났을 때 다음 활성화까지의 타이머 시작
        /// </summary>
        public virtual void OnOverloadEnd()
        {
            // A 60-second gap before GetNextAction may start the next overload.
            overloadTimer.StartTimer(60f);
        }

        public override string ToString()
        {
            // Reports the concrete phase class plus the overload timer's started flag and elapsed
            // time.
            return new StringBuilder()
                .AppendFormat("[Type:{0}], [timer:started {1}, elapsed {2}] ", this.GetType().ToString(), overloadTimer.started, overloadTimer.elapsed)
                .ToString();
        }
    }

    public class FirstPhase : BinahPhaseExecution
    {
        /// <summary>
        /// Phase 1 only rolls GOLDEN or BLACKFOG.
        /// </summary>
        public FirstPhase(BinahCoreScript binah) : base(binah)
        {
            binah.SetPhase(BinahPhase.P1);

            overloadTypeList.Add(OverloadType.GOLDEN);
            overloadTypeList.Add(OverloadType.BLACKFOG);
        }

        public override void FixedUpdate()
        {
            // Advances the overload timer each physics step; GetNextAction reads its started flag.
            if (overloadTimer.started)
            {
                if (overloadTimer.RunTimer())
                {
                }
            }
        }

        public override void Update()
        {
            
        }

        public override void OnPrevSuppressed()
        {
            // Before suppression the queued actions are dropped and the boss is made invincible.
            binah.ClearActionQueue();
            binah.IsInvincible = true;
        }

        public override BinahAction GetNextAction(List<UnitModel> near)
        {
            // Overload branch: the activation and a movement with a random AttackDelay wait are
            // queued, while the BlackThron is returned as the action to run now.
            if (!overloadTimer.started && !BinahHasOverload)
            {
                binah.EnqueueAction(new BinahOverloadActivation(binah, overloadTypeList.ToArray()));
                binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));
                return new BlackThron(binah, 20, true);
            }

            // With no nearby unit there is nothing to attack, so null is returned.
            if (near.Count == 0) return null;

            binah.LookTarget(near[UnityEngine.Random.Range(0, near.Count)]);

            // Range(0, 2) yields 0 or 1 with equal chance, picking BladeWaveThrow or ColumnThrow,
            // so the final return null is not reached.
            switch(UnityEngine.Random.Range(0, 2))
            {
                case 0:
                    return new BladeWaveThrow(binah);
                case 1:
                    return new ColumnThrow(binah);
            }

            return null;
        }
    }
    public class SecondPhase : BinahPhaseExecution
    {
        /// <summary>
        /// Entering phase 2 stops movement, drops whatever was queued, and starts at once with
        /// BlackThron, then an overload activation from GOLDEN, BLACKFOG or WAVE, then movement,
        /// without waiting on the overload timer.
        /// </summary>
        public SecondPhase(BinahCoreScript binah) : base(binah)
        {
            binah.SetPhase(BinahPhase.P2);
            binah.MovementModule.StopByAction();

            overloadTypeList.Add(OverloadType.GOLDEN);
            overloadTypeList.Add(OverloadType.BLACKFOG);
            overloadTypeList.Add(OverloadType.WAVE);

            binah.ClearActionQueue();

            binah.EnqueueAction(new BlackThron(binah, 20, true));
            binah.EnqueueAction(new BinahOverloadActivation(binah, overloadTypeList.ToArray()));
            binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));

        }

        public override void FixedUpdate()
        {
            if (overloadTimer.started)
            {
                if (overloadTimer.RunTimer())
                {
                }
            }
        }

        public override void Update()
        {

        }

        public override void OnPrevSuppressed()
        {
            binah.ClearActionQueue();
            binah.IsInvincible = true;
        }

        /// <summary>
        /// Same decision as phase 1, with WAVE added to the overload pool.
        /// </summary>
        public override BinahAction GetNextAction(List<UnitModel> near)
        {
            if (!overloadTimer.started && !BinahHasOverload)
            {
                binah.EnqueueAction(new BinahOverloadActivation(binah, overloadTypeList.ToArray()));
                binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));
                return new BlackThron(binah, 20, true);
            }

            if (near.Count == 0) return null;

            binah.LookTarget(near[UnityEngine.Random.Range(0, near.Count)]);

            switch (UnityEngine.Random.Range(0, 2))
            {
                case 0:
                    return new BladeWaveThrow(binah);
                case 1:
                    return new ColumnThrow(binah);
            }

            return null;
        }
    }

    public class ThirdPhase : BinahPhaseExecution
    {
        /// <summary>
        /// Seconds counted by forcelyTimer before FixedUpdate forcibly restarts the column
        /// sequence.
        /// </summary>
        const float forcelyRunTime = 70;

        /// <summary>
        /// Cooldown after an eight-column attack; while it is started, GetNextAction queues
        /// overloads instead of another EightColumn.
        /// </summary>
        private Timer columnTimer = new Timer();
        private Timer forcelyTimer = new Timer();
        public ThirdPhase(BinahCoreScript binah) : base(binah)
        {
            // Phase 3 opens with BlackThron passed false, an EightColumn and movement. It starts
            // the 70-second forcelyTimer and forces normal play speed through PlaySpeedSettingUI.
            // columnTimer is not started here.
            binah.SetPhase(BinahPhase.P3);
            binah.MovementModule.StopByAction();

            overloadTypeList.Add(OverloadType.GOLDEN);
            overloadTypeList.Add(OverloadType.BLACKFOG);
            overloadTypeList.Add(OverloadType.WAVE);
            overloadTypeList.Add(OverloadType.COLUMN);

            binah.ClearActionQueue();

            binah.EnqueueAction(new BlackThron(binah, 20, false));
            forcelyTimer.StartTimer(forcelyRunTime);
            binah.EnqueueAction(new EightColumn(binah));
            binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));

            PlaySpeedSettingUI.instance.SetNormalSpeedForcely();
        }

        public override void FixedUpdate()
        {
            if (overloadTimer.started)
            {
                if (overloadTimer.RunTimer())
                {
                }
            }

            if (columnTimer.started)
            {
                if (columnTimer.RunTimer())
                {
                }
            }

            // When forcelyTimer runs out, all actions are interrupted, defence is reset to
            // DEFAULT, the column cooldown restarts with a random EightColumnDelay, and
            // BlackThron, EightColumn and movement are queued again. forcelyTimer itself is
            // restarted only by GetNextAction's overload branch.
            if (forcelyTimer.started)
            {
                if(forcelyTimer.RunTimer())
                {
                    Debug.LogError("Forcely Changed Binah Action");
                    binah.InterruptClear();
                    binah.SetDefenseType(BinahDefenseType.DEFAULT);
                    columnTimer.StartTimer(BinahStaticData.EightColumnDelay.GetRandomFloat());
                    binah.EnqueueAction(new BlackThron(binah, 20, false));
                    binah.EnqueueAction(new EightColumn(binah));
                    binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));
                }
            }
        }

        public override void Update()
        {

        }

        public override void OnPrevSuppressed()
        {
        }

        public override BinahAction GetNextAction(List<UnitModel> near)
        {
            if (!overloadTimer.started && !BinahHasOverload)
            {
                // With the column cooldown idle, Random.value is compared with EightColumnProb. At
                // or below it, an EightColumn is queued and its cooldown started; otherwise an
                // overload is queued. If the probability were 0.3, a roll of 0.25 would queue the
                // column.
                if (!columnTimer.started)
                {
                    if(UnityEngine.Random.value <= BinahStaticData.EightColumnProb)
                    {
                        columnTimer.StartTimer(BinahStaticData.EightColumnDelay.GetRandomFloat());
                        binah.EnqueueAction(new EightColumn(binah));
                    }
                    else
                    {
                        binah.EnqueueAction(new BinahOverloadActivation(binah, overloadTypeList.ToArray()));
                    }
                }
                else
                {
                    binah.EnqueueAction(new BinahOverloadActivation(binah, overloadTypeList.ToArray()));
                }
                binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));
                // Every pass through this branch restarts the 70-second forcelyTimer.
                forcelyTimer.StartTimer(forcelyRunTime);
                // The argument is false whenever the column cooldown is running, including when
                // this call just started it. It is true only when an overload was queued with the
                // cooldown idle.
                return new BlackThron(binah, 20, !columnTimer.started);
            }

            if (near.Count == 0) return null;

            binah.LookTarget(near[UnityEngine.Random.Range(0, near.Count)]);

            switch (UnityEngine.Random.Range(0, 2))
            {
                case 0:
                    return new BladeWaveThrow(binah);
                case 1:
                    return new ColumnThrow(binah);
            }

            return null;
        }
    }
}
