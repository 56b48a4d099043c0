using UnityEngine;

namespace KetherBoss
{
    /// <summary>
    /// The facility turns over as Kether's energy rises: each of the five levels turns the main
    /// camera anglePerLevel degrees further over rotationTime seconds, so that after the fifth it
    /// stands upside down (its up is the world's down, which the last stage's camera flight,
    /// MoveCameraEffect, takes); then the effect ends and the energy may fill again.
    /// </summary>
    public class CameraRotationEvent : KetherLastEffectBase
    {
        public const float anglePerLevel = 36f;
        public const float rotationTime = 3f;

        private Timer _timer = new Timer();
        private float _from;
        private float _to;

        public CameraRotationEvent(KetherLastBossBase bossBase) : base(bossBase)
        {
            type = KetherLastEffectType.ROTATE_CAMERA;
        }

        public void StartRotation(int level)
        {
            _from = anglePerLevel * (level - 1);
            _to = anglePerLevel * level;
            _timer.StartTimer(rotationTime);
            BossBase.MakeKetherSound(KetherLastBossBase.ShakeMove);
        }

        public override void FixedUpdate()
        {
            if (!_timer.started || Camera.main == null)
            {
                return;
            }
            Camera.main.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(_from, _to, _timer.Rate));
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
                Camera.main.transform.localRotation = Quaternion.Euler(0f, 0f, _to);
            }
        }
    }
}
