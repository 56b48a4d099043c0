/*
 * Blade-wave attack in a random damage colour. The constructor picks an RWBP type and the matching
 * damage info, and ParamInit starts the blade animation with that colour's effect. On the damage
 * event it hits each worker and rabbit that GetNear returns, then spawns a coloured particle
 * streak from the boss to the passage node on the side it faces. The attack-end event ends the
 * action, and OnEnd queues a movement pause of random length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{
    public class BladeWaveThrow : BinahAction
    {
        private RwbpType type;

        private DamageInfo DamageInfo;
        
        public BladeWaveThrow(BinahCoreScript binah) : base(binah) 
        {
            // RandType is read once and stored, so the same colour chooses the damage info here
            // and tints the effect in OnGiveDamage.
            type = BinahStaticData.RandType;
            switch(type)
            {
                case RwbpType.R:
                    DamageInfo = BinahStaticData.First_Blade_R;
                    break;
                case RwbpType.W:
                    DamageInfo = BinahStaticData.First_Blade_W;
                    break;
                case RwbpType.B:
                    DamageInfo = BinahStaticData.First_Blade_B;
                    break;
                case RwbpType.P:
                    DamageInfo = BinahStaticData.First_Blade_P;
                    break;
            }
        }

        public override void ParamInit()
        {
            AnimScript.OnStartAttack(BinahAttackType.FIRST_BLADE);
            AnimScript.TurnOnAttackTypeEffect(type);
        }

        public override void OnStart()
        {
            base.OnStart();
            binah.MakeBattleDesc(BinahStaticData.ID_BladeThrow_Start);
        }

        public override void OnGiveDamage()
        {
            AnimScript.TurnOffAttackType();
            List<WorkerModel> workers = binah.GetNear<WorkerModel>();
            List<RabbitModel> rabbits = binah.GetNear<RabbitModel>();

            foreach (WorkerModel worker in workers)
            {
                binah.BinahGiveDamage(worker, DamageInfo);
            }
            foreach (RabbitModel rabbit in rabbits)
            {
                binah.BinahGiveDamage(rabbit, DamageInfo);
            }

            var dir = Movable.GetDirection();
            // The streak's far end is the current passage's right node when facing right and its
            // left node otherwise.
            MapNode node = dir == UnitDirection.RIGHT ? Movable.currentPassage.GetRight() : Movable.currentPassage.GetLeft();
            Vector3 viewPos = node.GetPosition();
            Vector3 currentpos = Movable.GetCurrentViewPosition();
            // Placing the effect at the midpoint and stretching its x scale to the distance makes
            // it cover the whole span; for example, the boss at x=2 and the node at x=10 give a
            // centre of x=6 and a scale of 8.
            Vector3 midPos = (viewPos + currentpos) / 2;
            Vector3 diff = viewPos - currentpos;
            float distx = Mathf.Abs(currentpos.x - viewPos.x);

            GameObject hitEffect = GameObject.Instantiate(AnimScript.BinahBladeAttackParticle);
            hitEffect.transform.SetParent(EffectLayer.currentLayer.transform);
            midPos.y += Movable.currentScale * 1;
            hitEffect.transform.position = midPos;
            // Mathf.Max keeps the x scale at least 1 when the boss stands at or close to the node.
            hitEffect.transform.localScale = new Vector3(Mathf.Max(1, distx), 1, 1);
            hitEffect.transform.localRotation = Quaternion.Euler(Vector3.zero);

            var color = UIColorManager.instance.GetRWBPTypeColor(type);
            ParticleSystem hitP = hitEffect.GetComponent<ParticleSystem>();
            var main2 = hitP.main;

            // The module and start colour are struct copies, so the colour only applies once
            // written back to main2.startColor.
            var _maing2 = main2.startColor;
            _maing2.color = color;

            
            main2.startColor = _maing2;
            // Adds an AutoDestroyer only if the effect lacks one, so the destroy time is set on a
            // single component.
            var des = hitEffect.GetComponent<AutoDestroyer>();
            if (des == null)
            {
                des = hitEffect.AddComponent<AutoDestroyer>();
            }
            des.destroyTime = 1f;
        }

        public override void OnAttackEnd()
        {
            EndAction();
        }

        public override void OnAnimEventCalled(int index)
        {
            switch(index)
            {
                case -100:
                    binah.MakeBattleDesc(BinahStaticData.ID_BladeThrow_End);
                    break;
                case 200:
                    binah.MakeSound(BinahSoundInfo.Attack1);
                    break;
                default:
                    break;
            }
        }
        public override void OnEnd()
        {
            binah.EnqueueAction(new BinahMovement(binah, BinahStaticData.AttackDelay.GetRandomFloat()));


            base.OnEnd();
        }



    }
}
