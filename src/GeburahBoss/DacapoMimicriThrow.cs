/*
 * Runs the action that carries the boss from the second phase into the third. ParamInit hooks
 * three callbacks on the core script and fires the animator's phase-shift trigger. Once those
 * callbacks fire, the event callback reaches OnAnimEventCalled for the weapon-appear effects and a
 * sound. The damage callback runs OnThrow, which launches two projectiles with hand effects, and
 * the attack-end callback runs EndAction. OnEnd unhooks all three callbacks, advances the phase
 * and lifts invincibility, and CanTakeDamage refuses damage for the whole action.
 */
using UnityEngine;

namespace GeburahBoss
{
    /// <summary>
    /// 3페이즈 전환 공격
    /// - 페이즈 갱신
    /// - 진영 지팡이, 비연 손칼 던지기
    /// - 던지기 애니메이션이 끝나면 Idle
    /// </summary>
    public class DacapoMimicriThrow : GeburahAction
    {
        public DacapoMimicriThrow(GeburahCoreScript geburah) : base(geburah)
        {
        }

        /// <summary>
        /// This has to run before the transition plays so that its events find these handlers; the
        /// animator's Phase value 2 together with the PhaseShift trigger selects the transition.
        /// </summary>
        public override void ParamInit()
        {
            geburah.SetDamageInvoked(OnThrow);
            geburah.SetAttackEndInvoked(EndAction);
            geburah.SetEventCalledInvoked(OnAnimEventCalled);
            geburah.AnimScript.animator.SetInteger("Phase", 2);
            geburah.AnimScript.animator.SetTrigger("PhaseShift");
            geburah.MakeBattleDesc(GeburahStaticInfo.Id_P2ToP3);
        }

        /// <summary>
        /// Unhooking the callbacks first stops later animation events from reaching this finished
        /// action. Invincibility, which SecondPhase.OnPrevSuppressed turned on when it queued this
        /// action, is lifted only here.
        /// </summary>
        public override void OnEnd()
        {
            geburah.ClearDamageInvoked();
            geburah.ClearAttackEndInvoked();
            geburah.ClearEventInvoked();
            geburah.MoveToNextPhase();
            geburah.IsInvincible = false;
        }

        /// <summary>
        /// 애니메이션 이벤트 함수 (이펙트 및 수치 구현)
        /// </summary>
        public void OnThrow()
        {
            // The two projectiles fly in opposite directions: the left-hand one goes away from the
            // facing side and the right-hand one goes toward it, so a boss facing RIGHT sends the
            // left-hand projectile LEFT.
            UnitDirection direction = this.Movable.GetDirection();
            // 왜 왼쪽-오른쪽 인가...
            UnitDirection directionL = (direction == UnitDirection.RIGHT) ? UnitDirection.LEFT : UnitDirection.RIGHT;
            //진영 지팡이 발사
            MakeProjectile(ProjectileType.ORCHESTRA, this.AnimScript.LeftHandFollower
                , directionL, _w_damage
                , new Vector2(2f, 2f), Vector3.zero);
            //비연 손칼 발사
            MakeProjectile(ProjectileType.NULLTHING, this.AnimScript.RightHandFollower
                , direction, _r_damage
                , new Vector2(3f, 3f), new Vector3(0, 0, 270));

            // 손에서 이펙트 발생(효과음 발생 시 이펙트 위치에 출력)
            GameObject eL = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahBloodyTreeShoot");
            // Each muzzle effect is parented to the current effect layer and placed at its hand.
            // It is mirrored on x when the boss faces LEFT so that it points the same way as the
            // body.
            eL.transform.SetParent(EffectLayer.currentLayer.transform);
            eL.transform.position = this.AnimScript.LeftHandFollower.transform.position;
            Vector3 localScale = Vector3.one;
            if (direction == UnitDirection.LEFT)
                localScale.x *= -1;
            eL.transform.localScale = localScale;
            eL.transform.localRotation = Quaternion.Euler(Vector3.zero);

            var eR = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahBloodyTreeShoot");
            eR.transform.SetParent(EffectLayer.currentLayer.transform);
            eR.transform.position = this.AnimScript.RightHandFollower.transform.position;
            Vector3 localScale2 = Vector3.one;
            if (direction == UnitDirection.LEFT)
                localScale2.x *= -1;
            eR.transform.localScale = localScale2;
            eR.transform.localRotation = Quaternion.Euler(Vector3.zero);

            // 효과음 발생
            geburah.MakeSound(GeburahSoundInfo.P2_To_P3_0);
        }


        /// <summary>
        /// 기하라 투사체 발생 함수(투사체 중복 방지 포함)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="tr"></param>
        /// <param name="direction"></param>
        /// <param name="damage"></param>
        /// <param name="size"></param>
        /// <param name="rotation"></param>
        private void MakeProjectile(ProjectileType type, Transform tr, UnitDirection direction
            , DamageInfo damage, Vector2 size, Vector3 rotation)
        {
            GeburahProjectile projectile = null;
            // The destination is the hand position moved 10000 units along x in the travel
            // direction, so a hand at x=3 aiming LEFT gives x=-9997 and the path is purely
            // horizontal.
            Vector3 dest = tr.position + ((direction == UnitDirection.RIGHT) ? new Vector3(10000, 0, 0) : new Vector3(-10000, 0, 0));
            // When GenProjectile reports failure, nothing is launched.
            if (geburah.GenProjectile(tr, type, out projectile))
            {
                projectile.transform.localRotation = Quaternion.Euler(Vector3.zero);
                projectile.Init(type, tr.transform.position, dest, 20, 10, damage);
                // The hit size is always 10×10 here. The size argument scales only the animator's
                // transform, the visible part, and the rotation argument turns only that part, as
                // with the 270 degree z turn given to the right-hand projectile.
                projectile.Size = new Vector3(10f, 10f);
                projectile.animator.transform.localScale = new Vector3(size.x, size.y, 1f);
                projectile.animator.transform.localRotation = Quaternion.Euler(rotation);
            }
        }

        // 애니메이션 이벤트 함수(투사체 발생 및 효과음 발생)
        public void OnAnimEventCalled(int index)
        {
            // Indices other than 203 and 205 are ignored.
            switch (index)
            {
                case 203://비연 무기 생성
                    MakeWeaponAppear();
                    break;
                case 205://진영 무기 호출
                    geburah.MakeSound(GeburahSoundInfo.P2_To_P3_1);
                    break;
            }
        }

        private void MakeWeaponAppear()
        {
            // Both appear effects follow the current facing and scale. The first sits 0.5 units
            // ahead of the boss's view position and 2×scale above it, so scale 1.5 puts it 3 units
            // up. The second appears at the left hand, with a prefab suffix and an x rotation
            // chosen by facing: 125 degrees for RIGHT and 45 for LEFT.
            UnitDirection direction = this.Movable.GetDirection();
            float scale = this.Movable.currentScale;
            Vector3 CurrentPos = this.Movable.GetCurrentViewPosition();
            string dangoAppearAnim = "Effect/SefiraBoss/GeburahProjectile/DangoAppear";
            string LongbirdAppearAnim = "Effect/SefiraBoss/GeburahProjectile/LongBirdAppear_"
                + ((direction == UnitDirection.RIGHT) ? "Right" : "Left");
            Transform tr = this.AnimScript.LeftHandFollower;

            Vector3 E_LongbirdAppearRot = ((direction == UnitDirection.RIGHT)
                ? new Vector3(125f, -90, -90)
                : new Vector3(45f, -90, -90));
            var E_Dango = Prefab.LoadPrefab(dangoAppearAnim);
            Vector3 E_DangoPos = new Vector3(CurrentPos.x + ((direction == UnitDirection.RIGHT) ? 0.5f : -0.5f),
                CurrentPos.y + 2f * scale, CurrentPos.z);
            E_Dango.transform.SetParent(EffectLayer.currentLayer.transform);
            E_Dango.transform.position = E_DangoPos;
            E_Dango.transform.localScale = Vector3.one * scale;
            E_Dango.transform.localRotation = Quaternion.Euler(Vector3.zero);
            var E_Sword = Prefab.LoadPrefab(LongbirdAppearAnim);
            E_Sword.transform.SetParent(EffectLayer.currentLayer.transform);
            E_Sword.transform.position = tr.transform.position;
            E_Sword.transform.localScale = Vector3.one * scale;
            E_Sword.transform.localRotation = Quaternion.Euler(E_LongbirdAppearRot);

            //전환 어그로 출력
            geburah.MakeBattleDesc(GeburahStaticInfo.Id_DangoAppear);
        }

        public override bool CanTakeDamage()
        {
            return false;
        }

        /// <summary>
        /// These are static, so every instance shares the same two values; OnThrow sends the first
        /// with the left-hand projectile and the second with the right-hand one.
        /// </summary>
        public static DamageInfo _w_damage = GeburahStaticInfo.Projectile_Dacapo_Phase;
        public static DamageInfo _r_damage = GeburahStaticInfo.Projectile_Mimicri_Phase;
    }
}
