/*
 * Throws a single column. The constructor fixes a random damage colour. Animation event 0 spawns a
 * harmless column at the hand, and the damage event launches it horizontally in the facing
 * direction, with a launch effect and a sound that follows it. The attack-end event ends the
 * action and OnEnd queues a random movement pause; if the action is interrupted, any spawned
 * column is destroyed.
 */
using UnityEngine;

namespace BinahBoss
{
    public class ColumnThrow : BinahAction
    {
        private BinahProjectile Column;

        private RwbpType type;

        private DamageInfo damageInfo;

        /// <summary>
        /// The hand position captured in GenColumn; OnGiveDamage launches from here and uses
        /// Column, so event 0 has to come before the damage event.
        /// </summary>
        private Vector3 columnGenPos = Vector3.one;

        public ColumnThrow(BinahCoreScript binah) : base(binah) 
        {
            // The type comes from the damage info, so the effect colour and the damage always
            // agree, even for the fallback info.
            damageInfo = GetDamageInfo();
            type = damageInfo.type;
        }

        public override void OnAnimEventCalled(int index)
        {
            switch (index)
            {
                case 0:
                    GenColumn();
                    break;
                case -100:
                    binah.MakeBattleDesc(BinahStaticData.ID_ColumnThrow_End);
                    break;
                case 200:
                    binah.MakeSound(BinahSoundInfo.Attack3);
                    break;
                default:
                    break;
            }
        }

        private void GenColumn()
        {
            columnGenPos = AnimScript.HandFollower.transform.position;
            // If the spawn fails, the action ends at once and Column is left unset.
            if (!binah.GenProjectile(columnGenPos, Movable.currentScale, BinahProjectileType.COLUMN, out Column))
            {
                EndAction();
                return;
            }

            Vector3 scale = Vector3.one * 2;
            var dir = Movable.GetDirection();
            // Scale is 2 on each axis, with x negated when facing right; it is applied to the
            // animator after the colours are set.
            if(dir == UnitDirection.RIGHT)
            {
                scale.x *= -1;
            }


            // Init..
            var p1 = Column.animator.GetComponent<ParticleSystem>();
            var p2 = Column.animator.transform.GetChild(1).GetComponent<ParticleSystem>();

            var main1 = p1.main;
            var main2 = p2.main;

            // startColor is a struct copy, so the changes take effect only once assigned back to
            // each module.
            var _main1 = main1.startColor;
            var _main2 = main2.startColor;

            var color = UIColorManager.instance.GetRWBPTypeColor(type);
            _main1.color = color;
            _main1.colorMin = color;
            // The first system's colour range runs from the type colour to the animation script's
            // default maximum colour.
            _main1.colorMax = AnimScript.defaultColorMax;
                
            main1.startColor = _main1; 
            _main2.color = color;
            main2.startColor = _main2;

            Column.animator.transform.localScale = scale;

            float offset = 2.5f;
            // The collider sits 2.5 units toward the facing side, negated when facing left, lining
            // up with the 5-wide hit box set next.
            if(dir == UnitDirection.LEFT)
            {
                offset *= -1;
            }

            Column.collider.offset = new Vector2(offset, 0f);
            Column.Size = new Vector2(5f, 3f);
            // The column exists but deals no damage until OnGiveDamage turns damage on.
            Column.SetDamageState(false);
            Column.SetRecordState(true);
            binah.MakeSound(BinahSoundInfo.Attack4_CreateColumn);
        }


        public override void ParamInit()
        {
            AnimScript.OnStartAttack(BinahAttackType.THIRD_COLUMN);

        }

        public override void OnInterrupt()
        {
            if (Column != null)
                GameObject.Destroy(Column.gameObject);
        }

        public override void OnStart()
        {
            base.OnStart();
            AnimScript.TurnOnAttackTypeEffect(type);
            binah.MakeBattleDesc(BinahStaticData.ID_ColumnThrow_Start);
        }

        public override void OnGiveDamage()
        {
            AnimScript.TurnOffAttackType();
            var dir = Movable.GetDirection();
            // The destination is 100 units right or left of the spawn point, so the column flies
            // along a straight horizontal line.
            Vector3 dest = Vector3.one;
            if(dir == UnitDirection.RIGHT)
            {
                dest = columnGenPos + new Vector3(100f, 0);
            }
            else
            {
                dest = columnGenPos + new Vector3(-100f, 0);
            }

            Column.Init(columnGenPos, dest, 40f, 10f, damageInfo);
            Column.SetDamageState(true);

            GameObject g = Prefab.LoadPrefab("Effect/SefiraBoss/BinahBoss/Effect/BinahColumnThrow");
            Transform point = AnimScript.HandFollower;

            g.transform.SetParent(EffectLayer.currentLayer.transform);

            Vector3 pos = point.transform.position;
            Vector3 scale = Vector3.one * 2;

            // Like the collider, the launch effect is mirrored and shifted 2.5 units toward the
            // facing side.
            if(dir == UnitDirection.LEFT)
            {
                scale.x = -scale.x;
                pos.x -= 2.5f;
            }
            else
            {
                pos.x += 2.5f;
            }

            g.transform.position = pos;
            g.transform.localScale = scale;
            g.transform.localRotation = Quaternion.Euler(Vector3.zero);

            SoundEffectPlayer sound = binah.MakeSound(BinahSoundInfo.Attack3_Column);
            // Parenting the sound to the column and zeroing its local x and y keeps it on the
            // column while the column flies; its own z is kept.
            sound.transform.SetParent(Column.transform);
            sound.transform.localPosition = new Vector3(0f, 0f, sound.transform.localPosition.z);

        }

        private DamageInfo GetDamageInfo()
        {
            switch(BinahStaticData.RandType)
            {
                case RwbpType.R:
                    return BinahStaticData.Third_Column_R;
                case RwbpType.W:
                    return BinahStaticData.Third_Column_W;
                case RwbpType.B:
                    return BinahStaticData.Third_Column_B;
                case RwbpType.P:
                    return BinahStaticData.Third_Column_P;
                default:
                    // Fallback for a RandType value outside R, W, B and P.
                    return new DamageInfo(RwbpType.B, 50f);
            }
        }

        public override void OnAttackEnd()
        {
            EndAction();
        }

        public override void OnEnd()
        {
            binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));
            base.OnEnd();
        }
    }
}
