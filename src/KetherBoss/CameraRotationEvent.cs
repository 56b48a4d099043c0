using UnityEngine;

namespace KetherBoss
{
    /// <summary>
    /// The facility shakes as Kether's energy rises: the main camera leans over and back once,
    /// the further the higher the level (anglePerLevel degrees a level), over rotationTime
    /// seconds, then the effect ends with the camera upright and the energy may fill again.
    /// </summary>
    public class CameraRotationEvent : KetherLastEffectBase
    {
        public const float anglePerLevel = 1.5f;
        public const float rotationTime = 3f;

        private Timer _timer = new Timer();
        private float _angle;

        public CameraRotationEvent(KetherLastBossBase bossBase) : base(bossBase)
        {
            type = KetherLastEffectType.ROTATE_CAMERA;
        }

        public void StartRotation(int level)
        {
            _angle = anglePerLevel * level * (Random.value < 0.5f ? -1f : 1f);
            _timer.StartTimer(rotationTime);
            BossBase.MakeKetherSound(KetherLastBossBase.ShakeMove);
        }

        public override void FixedUpdate()
        {
            if (!_timer.started || Camera.main == null)
            {
                return;
            }
            Camera.main.transform.localRotation = Quaternion.Euler(0f, 0f, _angle * Mathf.Sin(_timer.Rate * Mathf.PI));
            if (_timer.RunTimer())
            {
                EnergyModel.instance.fillBlock = false;
                Terminate();
            }
        }

        public override void OnDestroy()
        {
            if (Camera.main != null)
            {
                Camera.main.transform.localRotation = Quaternion.identity;
            }
        }
    }
}
