/*
 * Column-summoning phase. The constructor registers a column overload and cancels the core's
 * defense timer. OnStart makes the boss immune, casts the overload, starts a looping sound and
 * runs two timers. Every genFreq seconds, OnExecute spawns a harmless column at the next pivot and
 * stores an outward destination for it. The damage event launches all stored columns at once, and
 * the 60-second limit calls OnShoot and interrupts the action. OnCancel destroys the columns, and
 * OnEnd restores the default defense.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{ 
    public class EightColumn : BinahAction
    {
        /// <summary>
        /// Built with this action and registered with the core at construction, but cast only in
        /// OnStart.
        /// </summary>
        private ColumnOverload columnOverload;
        private Timer generationTimer = new Timer();
        /// <summary>
        /// Seconds between column spawns; for example, four pivots would give spawns at 3.5, 7,
        /// 10.5 and 14 seconds after OnStart.
        /// </summary>
        private float genFreq = 3.5f;

        private Timer timeLimitTimer = new Timer();

        private const float _timeLimit = 60f;

        /// <summary>
        /// Maps each spawned column to the point it will be launched toward; OnGiveDamage walks it
        /// and OnCancel empties it.
        /// </summary>
        private Dictionary<BinahProjectile, Vector3> columns = new Dictionary<BinahProjectile, Vector3>();

        private Transform[] Pivots;
        
        private int genCount;

        private SoundEffectPlayer Loop;

        public EightColumn(BinahCoreScript binah) : base(binah) 
        {
            columnOverload = new ColumnOverload(binah, this);
            binah.AddOverload(columnOverload);
            genCount = 0;
            // The defense timer is stopped here, before OnStart sets the defense type to IMMUNE;
            // OnEnd later sets DEFAULT.
            binah.CancelDefenseTimer();
            Pivots = AnimScript.ColumnPivots;
        }

        public override void OnStart()
        {
            base.OnStart();
            timeLimitTimer.StartTimer(_timeLimit);
            generationTimer.StartTimer(genFreq);
            columnOverload.CastOverload();
            binah.SetDefenseType(BinahDefenseType.IMMUNE);
            binah.MakeBattleDesc(BinahStaticData.ID_EightColumn_Start);
            binah.MakeSound(BinahSoundInfo.Attack4_Start);
            var loop = binah.MakeSoundLoop(BinahSoundInfo.Attack4_Loop);
            this.Loop = loop;
            AnimScript.OnStartAttack(BinahAttackType.FOURTH_EIGHTCOLUMN);

        }

        public override void OnExecute()
        {
            if(generationTimer.started && generationTimer.RunTimer())
            {
                var parent = Pivots[genCount];                
                Vector3 vel = Vector3.one;
                var proj = GenProjectile(parent, out vel);
                columns.Add(proj, vel);
                genCount++;
                // The spawn timer is restarted only while pivots remain; after the last one, the
                // extra last-column sound plays instead.
                if (genCount < Pivots.Length)
                {
                    generationTimer.StartTimer(genFreq);
                    binah.MakeSound(BinahSoundInfo.Attack4_CreateColumn);
                }
                else if (genCount == Pivots.Length)
                {
                    binah.MakeSound(BinahSoundInfo.Attack4_CreateColumn);
                    binah.MakeSound(BinahSoundInfo.Attack4_LastColumn);
                }
            }

            // At the time limit, OnShoot ends the casting animation and loop sound, and then the
            // core is asked to interrupt this action.
            if(timeLimitTimer.started && timeLimitTimer.RunTimer())
            {
                OnShoot();
                binah.InterruptCurrentAction();
            }
        }

        private BinahProjectile GenProjectile(Transform startPos, out Vector3 velocity)
        {
            float scale = Movable.currentScale;

            // The pivot's local position gives the outward direction. The stored destination is
            // its world position plus that direction scaled to 100 units; for example, local (1,0)
            // at world (5,2) gives (105,2).
            Vector3 offset = startPos.transform.localPosition;
            Vector3 startVec = startPos.transform.position;
            Vector3 direction = offset.normalized * 100f + startVec;
            BinahProjectile column = null;

            velocity = direction;

            if (binah.GenProjectile(startPos.transform.position, scale, BinahProjectileType.COLUMN, out column))
            {
                column.SetDamageState(false);
                column.SetRecordState(true);

                column.transform.position = startVec;
                column.transform.localScale = Vector3.one * scale;

                column.Size = new Vector2(3f, 3f);
                column.animator.transform.localScale = Vector3.one * 1.5f;
                column.animator.transform.localRotation = startPos.transform.localRotation;
                // Each column draws its own random damage type, so colours can differ between
                // columns.
                RwbpType type = BinahStaticData.RandType;
                DamageInfo info = null;
                switch (type)
                {
                    case RwbpType.R:
                        info = BinahStaticData.Third_Column_R;
                        break;
                    case RwbpType.W:
                        info = BinahStaticData.Third_Column_W;
                        break;
                    case RwbpType.B:
                        info = BinahStaticData.Third_Column_B;
                        break;
                    case RwbpType.P:
                        info = BinahStaticData.Third_Column_P;
                        break;
                }
                column.damageInfo = info;
                column.SetSpeedCurve(AnimScript.ColumnCurve);
                // Init..
                var p1 = column.animator.GetComponent<ParticleSystem>();
                var p2 = column.animator.transform.GetChild(1).GetComponent<ParticleSystem>();

                var main1 = p1.main;
                var main2 = p2.main;

                var _main1 = main1.startColor;
                var _main2 = main2.startColor;

                var color = UIColorManager.instance.GetRWBPTypeColor(info.type);
                _main1.color = color;
                _main1.colorMin = color;
                _main1.colorMax = AnimScript.defaultColorMax;

                main1.startColor = _main1;
                _main2.color = color;
                main2.startColor = _main2;

                return column;
            }
            return null;
        }

        public override void ParamInit()
        {

        }

        /// <summary>
        /// Does not launch the columns; they fly only when OnGiveDamage runs on the damage event.
        /// </summary>
        public void OnShoot()
        {
            AnimScript.OnCastingEnd();
            if(Loop != null)
            {
                Loop.Stop();
                GameObject.Destroy(Loop);
            }
            binah.BossBase.StartBlizzardEffect(BinahBossBase.BlizzardEffect.DEFAULT);
        }

        public void OnCancel()
        {
            Loop.Stop();
            GameObject.Destroy(Loop);
            AnimScript.OnCastingCancel();
            binah.InterruptCurrentAction();
            // The keys are copied before the dictionary is cleared, so each column can still be
            // destroyed after the map lets go of it.
            List<BinahProjectile> list = new List<BinahProjectile>();
            list.AddRange(columns.Keys);
            columns.Clear();
            foreach (var column in list)
            {
                column.DestroyThis();
            }
            binah.BossBase.StartBlizzardEffect(BinahBossBase.BlizzardEffect.DEFAULT);
            EndAction();
        }

        public override void OnGiveDamage()
        {
            foreach(var column in columns)
            {
                var key = column.Key;
                var vel = column.Value;
                key.SetDamageState(true);
                // Each column flies from where it sits to the destination stored at spawn, using
                // its own damage info.
                key.Init(key.transform.position, vel, 40f, 10f, key.damageInfo);
                SoundEffectPlayer sound = binah.MakeSound(BinahSoundInfo.Attack3_Column);
                sound.transform.SetParent(key.transform);
                sound.transform.localPosition = new Vector3(0, 0, sound.transform.localPosition.z);
            }
            binah.MakeSound(BinahSoundInfo.Attack3_Column);
            CameraMover.instance.Recoil(1);
        }

        public override void OnEnd()
        {
            binah.SetDefenseType(BinahDefenseType.DEFAULT);
            BinahCoreScript.Log("End EightColumn", true);
            base.OnEnd();
        }

        public override void OnAttackEnd()
        {
        }

        public override void OnAnimEventCalled(int index)
        {
            switch(index)
            {
                case 200:
                    break;
                case 201:
                    binah.MakeSound(BinahSoundInfo.Attack4_CastEnd);
                    break;
                // Event 300 is the normal end of the action; event 200 does nothing here.
                case 300:
                    EndAction();
                    break;
            }
        }
    }
}
