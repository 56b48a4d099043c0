/*
 * Runs one area attack that works either as a normal third-phase attack or, when built with the
 * phase-shift flag, as the shift into the fourth phase. ParamInit takes the animation, battle text
 * and damage value from that flag and hooks three callbacks. The animation's numbered events then
 * stun the units in range, show and later remove effects, and apply a fixed first hit, while the
 * damage callback applies the chosen damage. Stun buffs added by one event are kept in a list so
 * that a later event can remove exactly those.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GeburahBoss
{
    /// <summary>
    /// 단고 공격(3페이즈 공격 및 4페이즈 전환)
    /// - 일정 범위의 유닛에게 데미지 + 기절(Stun) 부여
    /// - 사용 후 다음 행동으로 넘어감
    /// </summary>
    public class DangoAttackAction : GeburahAction
    {
        private bool _isPhaseShift;
        /// <summary>
        /// The flag is fixed for the action's lifetime. It decides the animation, the damage, the
        /// effect anchor, the sounds, whether the boss can be hurt and whether finishing advances
        /// the phase.
        /// </summary>
        public DangoAttackAction(GeburahCoreScript geburah, bool isPhaseShift) : base(geburah)
        {
            _isPhaseShift = isPhaseShift;
        }

        public static DamageInfo _b_damage = GeburahStaticInfo.P3_Dango;
        public static DamageInfo _p_damage = GeburahStaticInfo.P3_LongBird;

        public override void ParamInit()
        {
            geburah.SetAttackEndInvoked(OnAttackEnd);
            geburah.SetDamageInvoked(OnDamage);
            geburah.SetEventCalledInvoked(OnEventCalled);
            // The phase shift uses animator Phase 3 with the PhaseShift trigger, while the normal
            // attack calls OnStartAttack(1). Each stores its own damage in curDamage, which
            // OnDamage later reads.
            if(_isPhaseShift)
            {
                geburah.AnimScript.animator.SetInteger("Phase", 3);
                geburah.AnimScript.animator.SetTrigger("PhaseShift");
                geburah.MakeBattleDesc(GeburahStaticInfo.Id_P3ToP4); // 4페이즈 전환
                curDamage = GeburahStaticInfo.P3_To_P4_Multiple;
            }
            else
            {
                geburah.AnimScript.OnStartAttack(1);
                geburah.MakeBattleDesc(GeburahStaticInfo.Id_DangoAttack); // 공격
                curDamage = GeburahStaticInfo.P3_Dango_Multiple;
            }
        }
        public void OnAttackEnd() => EndAction();
        public override void OnEnd()
        {
            geburah.ClearEventInvoked();
            geburah.ClearDamageInvoked();
            geburah.ClearAttackEndInvoked();
            // Only the phase-shift version lifts invincibility and moves the phase on; a normal
            // attack just unhooks its callbacks.
            if (_isPhaseShift)
            {
                geburah.IsInvincible = false;
                geburah.MoveToNextPhase();
            }
        }
        public void OnDamage()
        {
            var list = GetTargets();
            foreach (var unit in list)
            {
                // Each target takes curDamage and shows a B-type damage particle based on its own
                // defense.
                geburah.GeburahGiveDamage(unit, curDamage, false);
                DamageParticleEffect.Invoker(unit, RwbpType.B, unit.defense);
            }
        }
        private System.Collections.Generic.List<UnitModel> GetTargets()
        {
            // Targets are collected again on every call, as nearby units narrowed by
            // GetRangedTargets with 6 and 6, so a unit that has left that range since the stun
            // event is not hit.
            var list = geburah.GetNearUnits();
            return geburah.GetRangedTargets(list, 6f, 6f);
        }

        public void DangoFirstDamage()
        {
            var list = GetTargets();
            foreach(var unit in list)
            {
                // Event 306 calls this with the fixed P3_Dango damage, which is separate from the
                // curDamage hit applied through the damage callback.
                geburah.GeburahGiveDamage(unit, GeburahStaticInfo.P3_Dango, false);
                DamageParticleEffect.Invoker(unit, RwbpType.B, unit.defense);
            }
        }

        public void OnEventCalled(int i)
        {
            Transform tr = this.AnimScript.DangoFollower;
            // The phase-shift animation anchors the stun and damage effects to DangoNear instead
            // of DangoFollower.
            if (_isPhaseShift) tr = this.AnimScript.DangoNear;
            switch (i)
            {
                case 301:
                    {
                        AddStunBuf();
                        if (_isPhaseShift)
                            geburah.MakeSound(GeburahSoundInfo.P3_To_P4_0);
                        else
                            geburah.MakeSound(GeburahSoundInfo.P3_Attack_1_0);

                        var E_Stun = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahDangoStun");
                        E_Stun.transform.SetParent(EffectLayer.currentLayer.transform);
                        E_Stun.transform.localPosition = tr.transform.position;
                        UnitDirection dir = this.Movable.GetDirection();
                        Quaternion rotation = Quaternion.identity;
                        // The stun effect tilts 25 degrees about z when the boss faces RIGHT and
                        // 155 degrees when it faces LEFT, which is the mirror image (180 − 25 =
                        // 155).
                        if (dir == UnitDirection.RIGHT)
                        {
                            rotation = Quaternion.Euler(new Vector3(0, 0, 25));
                        }
                        else
                        {
                            rotation = Quaternion.Euler(new Vector3(0, 0, 155));
                        }
                        E_Stun.transform.localRotation = rotation;
                        E_Stun.transform.localScale = Vector3.one;
                    }
                    break;
                case 302:
                    GameObject Damage = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahDangoDamage");
                    Damage.transform.SetParent(EffectLayer.currentLayer.transform);
                    Damage.transform.localPosition = tr.transform.position;
                    Damage.transform.localRotation = Quaternion.Euler(Vector3.zero);
                    Damage.transform.localScale = Vector3.one;
                    // The damage effect is kept so that event 303 can destroy it along with the
                    // stun removal; if 303 arrives with no earlier 302, only the stuns are
                    // cleared.
                    this._effect = Damage;
                    break;
                case 303:
                    {
                        ClearStunBuf();
                        if(this._effect != null)
                            GameObject.Destroy(this._effect);
                    }
                    break;
                case 304:
                    {
                        // Event 304 uses the left hand as its anchor, posts the fourth-phase start
                        // text and plays the second transition sound.
                        var eLastEffect = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahLastPhaseEffect");
                        tr = this.AnimScript.LeftHandFollower;
                        eLastEffect.transform.position = tr.position;
                        // This resizes and rotates the new effect, leaving the hand follower as is.
                        eLastEffect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                        eLastEffect.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
                        geburah.MakeBattleDesc(GeburahStaticInfo.Id_P4Start);
                        geburah.MakeSound(GeburahSoundInfo.P3_To_P4_1);
                    }
                    break;
                case 306:
                    geburah.MakeSound(GeburahSoundInfo.P3_Attack_1_1);
                    DangoFirstDamage();
                    break;
            }
        }

        private const string _stunEffect = @"GeburahDangoStun";
        private const string _damageEffect = @"GeburahDangoDamage";
        private List<StunBuf> stunbuf = new List<StunBuf>();
        public void AddStunBuf()
        {
            var list = GetTargets();
            // After this call the list holds only the buffs added here, which are the ones event
            // 303 removes; each unit in range receives one new StunBuf per call.
            stunbuf.Clear();
            foreach (var unit in list)
            {
                var buf = new StunBuf();
                unit.AddUnitBuf(buf);
                stunbuf.Add(buf);
            }
        }

        public void ClearStunBuf()
        {
            foreach(var buf in stunbuf)
            {
                buf.RemoveBuf();
            }
            // Because the list is emptied after removal, a second call does nothing.
            stunbuf.Clear();
        }

        DamageInfo curDamage;
        UnityEngine.GameObject _effect;

        public override bool CanTakeDamage()
        {
            // Only the normal attack can be damaged; during the phase shift every hit is refused.
            return !_isPhaseShift;
        }
    }
}
