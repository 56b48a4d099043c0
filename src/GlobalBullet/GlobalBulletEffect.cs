/*
 * Spawns a one-off particle effect for a global bullet type on the effect layer. GenEffect looks
 * up a prefab path with GetEffectSrc, then places and scales the loaded object. For the four
 * resist types it also tints the particles with the matching color through SetColor.
 */
using UnityEngine;

namespace GlobalBullet
{
    public class GlobalBulletEffect : MonoBehaviour
    {
        private const string _Health_Recover_src = "Effect/Bullet/Health_Proto";
        private const string _Mental_Recover_src = "Effect/Bullet/Mental_Prototype";
        private const string _Shield_R_src = "Effect/Bullet/Shield_Proto";
        private const string _Shield_W_src = "Effect/Bullet/Shield_Proto";
        private const string _Shield_B_src = "Effect/Bullet/Shield_Proto";
        private const string _Shield_P_src = "Effect/Bullet/Shield_Proto";
        private const string _Slow_src = "Effect/Bullet/SlowBullet";
        private const string _Execute_src = "Effect/Bullet/ExecutionEffect";

        public ParticleSystem particle;
        public float ScaleFactor = 2f;
        public static GlobalBulletEffect GenEffect(GlobalBulletType type, Vector3 pos)
        {
            string src = string.Empty;
            src = GetEffectSrc(type);
            // NONE and unmapped types have no effect and return null.
            if (src == string.Empty)
                return null;

            var obj = Prefab.LoadPrefab(src);
            var inst = obj.GetComponent<GlobalBulletEffect>();
            obj.transform.SetParent(EffectLayer.currentLayer.transform);
            // z is zeroed so the effect lies in the layer's plane; the position is local to the
            // effect layer.
            pos.z = 0;
            obj.transform.localPosition = pos;
            // ScaleFactor is read from the loaded object's own component, so each prefab sets its
            // own size.
            obj.transform.localScale = Vector3.one * inst.ScaleFactor;
            obj.transform.localRotation = Quaternion.identity;

            // The resist types share one prefab and differ only by color. The offset maps RESIST_R
            // to RwbpType value 1, RESIST_W to 2 and so on, which relies on the four resist types
            // being consecutive in that order.
            if (type >= GlobalBulletType.RESIST_R && type <= GlobalBulletType.RESIST_P)
            {
                inst.SetColor((RwbpType)(type - GlobalBulletType.RESIST_R + 1));
            }

            return inst;
        }
        public static string GetEffectSrc(GlobalBulletType t)
        {
            switch (t)
            {
                case GlobalBulletType.RECOVER_HP:
                    return _Health_Recover_src;
                case GlobalBulletType.RECOVER_MENTAL:
                    return _Mental_Recover_src;
                case GlobalBulletType.RESIST_R:
                    return _Shield_R_src;
                case GlobalBulletType.RESIST_W:
                    return _Shield_W_src;
                case GlobalBulletType.RESIST_B:
                    return _Shield_B_src;
                case GlobalBulletType.RESIST_P:
                    return _Shield_P_src;
                case GlobalBulletType.SLOW:
                    return _Slow_src;
                case GlobalBulletType.EXCUTE:
                    return _Execute_src;
                case GlobalBulletType.NONE:
                default:
                    return string.Empty;
            }
        }
        public void SetColor(RwbpType type)
        {
            var col = UIColorManager.instance.GetRWBPTypeColor(type);
            var m = particle.main;
            // startColor is a struct, so it is copied, changed and written back; the main module
            // handle passes the write through to the system.
            var c = m.startColor;
            c.color = col;
            m.startColor = c;
        }
    }
}
