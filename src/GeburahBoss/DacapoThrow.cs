/*
 * Throws a projectile at another sefira's center node and then teleports Geburah to that node.
 * ParamInit registers damage, attack-end and event callbacks and picks the destination with
 * GetRandomMoveSefira; if none is returned it logs an error and ends the action. OnStart plays
 * attack animation 2, whose callbacks launch the projectile through OnThrowObject and send integer
 * events that drive descriptions, sounds and, on 201, the teleport in MoveToDest. OnAttackEnd ends
 * the action and OnEnd clears all three callbacks.
 */
using UnityEngine;

namespace GeburahBoss
{
    public class DacapoThrow : GeburahAction
    {
        public DacapoThrow(GeburahCoreScript geburah) : base(geburah) { }

        public static DamageInfo _damage = GeburahStaticInfo.Projectile_Dacapo_Teleport;
        /// <summary>
        /// Chosen once per run in ParamInit; OnThrowObject and MoveToDest both use its passage's
        /// center node, so the projectile and the teleport aim at the same place.
        /// </summary>
        Sefira targetSefira = null;

        public override void ParamInit()
        {
            geburah.SetDamageInvoked(new GeburahActionMethod(OnThrowObject));
            geburah.SetAttackEndInvoked(new GeburahActionMethod(OnAttackEnd));
            geburah.SetEventCalledInvoked(new GeburahEventCalled(OnEventCalled));
            targetSefira = geburah.GetRandomMoveSefira(geburah.GetCurrentStandingSefira());
            if (targetSefira == null)
            {
                Debug.LogError("Target sefira is null");
                EndAction();
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            geburah.AnimScript.OnStartAttack(2);
            geburah.MakeBattleDesc(GeburahStaticInfo.Id_DacapoThrow);
        }

        public override void OnEnd()
        {
            geburah.ClearDamageInvoked();
            geburah.ClearEventInvoked();
            geburah.ClearAttackEndInvoked();
        }

        public void OnThrowObject()
        {
            GeburahProjectile proj = null;
            var origin = geburah.AnimScript.LeftHandFollower;
            // The target is read when the projectile is thrown, so it flies to the node Geburah
            // later teleports to.
            Vector3 targetVec = targetSefira.sefiraPassage.centerNode.GetPosition();
            if (geburah.GenProjectile(origin, ProjectileType.ORCHESTRA, out proj))
            {
                proj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                proj.Init(ProjectileType.ORCHESTRA, origin.transform.position, targetVec, 5, 10, _damage);
                proj.Size = new Vector3(10, 10);
                proj.animator.transform.localScale = new Vector3(2, 2, 1);
            }
            geburah.MakeSound(GeburahSoundInfo.P2_Attack_3_0);
        }
        public void OnEventCalled(int i)
        {
            // Event numbers come from the animation: 200 announces the departure, 201 performs the
            // teleport, 204 and 205 play the later sound stages, and any other number is ignored.
            switch (i)
            {
                case 200:
                    geburah.MakeBattleDesc(GeburahStaticInfo.Id_MimicriRun);
                    break;
                case 201:
                    MoveToDest();
                    break;
                case 204:
                    geburah.MakeSound(GeburahSoundInfo.P2_Attack_3_1);
                    break;
                case 205:
                    geburah.MakeSound(GeburahSoundInfo.P2_Attack_3_2);
                    break;
            }
        }

        void MoveToDest()
        {
            // The teleport effect gets the old view position and the destination, while
            // SetCurrentNode places the model on the center node at once.
            GeburahTeleport teleport = geburah.MakeTeleprot();
            teleport.geburah = geburah;
            teleport.Init(geburah, Movable.GetCurrentViewPosition(), targetSefira.sefiraPassage.centerNode.GetPosition());
            geburah.movable.SetCurrentNode(targetSefira.sefiraPassage.centerNode);
            geburah.MakeBattleDesc(GeburahStaticInfo.Id_MimicriArrive);

            CameraMover.instance.Recoil(2);
            // Called with the view position read after SetCurrentNode, so the near damage lands
            // around the arrival point.
            geburah.MimicriNearDamage(geburah.movable.GetCurrentViewPosition());
        }

        public void OnAttackEnd()
        {
            EndAction();
        }
    }
}
