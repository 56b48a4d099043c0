/*
 * Each class here is one stage of the boss ending, built on a shared effect base whose OnStart,
 * Update and FixedUpdate the boss object drives and whose Terminate ends the stage. The stages
 * hand off through the boss object. The white fade stops the background scroll once its brightness
 * reaches 2. The camera move adds the FADEOUT stage when its height check passes, and the fade-out
 * calls ToCredit when its timer finishes. Most stages fetch a filter component from the main
 * camera or add one if it is missing, so stages share that component's state, and each stage ends
 * when its Timer's RunTimer returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace KetherBoss
{
    /// <summary>
    /// Brightens the main camera along the shared white glow curve for _effectTime after
    /// StartEffect. OnStart must run first because it supplies the brightness filter that
    /// StartEffect enables. Partway through, it stops the background stage and triggers the arrival
    /// shake and sound. At the end it turns the filter off and terminates itself.
    /// </summary>
    public class WhiteFadeEffect : KetherLastEffectBase
    {
        /// <summary>
        /// The same component instance that FireLightEffect finds on the main camera, so both
        /// stages write to one brightness value.
        /// </summary>
        private CameraFilterPack_Colors_Brightness brightness;
        private AnimationCurve curve;
        /// <summary>
        /// Guards the background shutdown so it runs on only the first fixed step where the curve
        /// reaches 2.
        /// </summary>
        private bool terminateMovement;
        
        private float _effectTime = 4;
        
        private Timer _timer = new Timer();

        /// <summary>
        /// Ensures the arrival earthquake, sound and ending filter fire once, not on every step
        /// after the 0.6 mark.
        /// </summary>
        private bool _arrived;

        public WhiteFadeEffect(KetherLastBossBase bossBase) : base(bossBase)
        {
            type = KetherLastEffectType.WHITEFADE;
        }
        
        public override void OnStart()
        {
            brightness = Camera.main.gameObject.GetComponent<CameraFilterPack_Colors_Brightness>();
            if (brightness == null)
            {
                brightness = Camera.main.gameObject.AddComponent<CameraFilterPack_Colors_Brightness>();
            }
            // Resets the value to 1 and keeps the filter off, so nothing changes on screen until
            // StartEffect enables it.
            brightness._Brightness = 1;
            brightness.enabled = false;
        }

        public override void FixedUpdate()
        {
            // Before StartEffect the curve is still null, so this early return also keeps
            // curve.Evaluate from running without one.
            if (!_timer.started)
            {
                return;
            }

            float rate = curve.Evaluate(_timer.Rate);
            brightness._Brightness = rate;
            // The brightness value is the curve's output, so this threshold is a point on the
            // curve, not a time.
            if (!terminateMovement && brightness._Brightness >= 2)
            {
                terminateMovement = true;
                BossBase.GetEffect(KetherLastEffectType.MOVE_BACKGROUND).Terminate();
                BossBase.DestroyBackgroundMover();
            }
            
            // With the 4-second duration and a timer rate that runs from 0 to 1, this fires about
            // 2.4 seconds in.
            if (!_arrived && _timer.Rate > 0.6f)
            {
                BossBase.TurnOnArriveEarthquake();
                BossBase.MakeKetherSound(KetherLastBossBase.ShakeEnd);
                
                if (EndingFilterUI.instance!=null)
                {
                    EndingFilterUI.instance.Show();
                }
                
                _arrived = true;
            }
            
            if (_timer.RunTimer())
            {
                brightness.enabled = false;
                EnergyModel.instance.fillBlock = false;
                Terminate();
            }
        }

        /// <summary>
        /// Call only after OnStart, because brightness is enabled here without a null check.
        /// </summary>
        public void StartEffect()
        {
            _timer.StartTimer(_effectTime);
            curve = SefiraBossUI.Instance.ketherWhiteGlowCurve;
            brightness.enabled = true;
        }
    }
    
    /// <summary>
    /// Scrolls the current background layer upward every fixed step. The speed ramps toward the
    /// latest requested target, and an optional timed earthquake filter can run while it scrolls.
    /// The layer wraps back to the origin at _maxY.
    /// </summary>
    public class BackGroundMoveEffect : KetherLastEffectBase
    {
        public delegate void ChangeBackgournd();
        private const float eqLifetime = 2;
        private const float _speedFactor = 5;
        private CameraFilterPack_FX_EarthQuake earthQuake;
        
        private Vector3 startPosition;
        private Vector3 endPosition;
        private Transform _transform;

        private Timer timer = new Timer();
        private Timer speedTimer = new Timer();
        private float _speed = 1;
        private float _initalSpeed;
        /// <summary>
        /// World y at which the layer is sent back to zero and the boss's background mover, if one
        /// exists, is re-initialised.
        /// </summary>
        private const float _maxY = 50000;

        public ChangeBackgournd _changeAction;
        
        public BackGroundMoveEffect(KetherLastBossBase bossBase) : base(bossBase)
        {
            type = KetherLastEffectType.MOVE_BACKGROUND;
            // The earthquake filter is configured once here and stays disabled until
            // StartVertiaclMovement asks for it.
            earthQuake = Camera.main.gameObject.GetComponent<CameraFilterPack_FX_EarthQuake>();
            if (earthQuake==null)
            {
                earthQuake = Camera.main.gameObject.AddComponent<CameraFilterPack_FX_EarthQuake>();
            }
            earthQuake.Speed = 20;
            earthQuake.X = 0.02f;
            earthQuake.Y = 0.01f;
            earthQuake.enabled = false;
            
            EnergyModel.instance.fillBlock = false;
            BackgroundLayer.CurrentLayer.positionUpdateEnabled = false;
            Debug.LogError("Gen");
        }

        /// <summary>
        /// Caches the layer transform on first access, so a later change of
        /// BackgroundLayer.CurrentLayer is not picked up.
        /// </summary>
        private Transform Tr
        {
            get
            {
                if (_transform==null)
                {
                    _transform = BackgroundLayer.CurrentLayer.transform;
                }

                return _transform;
            }
        }
        
        /// <summary>
        /// The ramp starts from the previous target, not from the currently lerped speed. First
        /// call with 20: ramp goes 1 to 20 over 3. A second call with 40 made halfway through that
        /// ramp goes from 20 to 40, so the speed jumps.
        /// </summary>
        public void StartVertiaclMovement(float speed, bool eqEanble = false)
        {
            if (eqEanble)
            {
                earthQuake.enabled = true;
                timer.StartTimer(eqLifetime);
            }

            _initalSpeed = _speed;
            _speed = speed;
            
            speedTimer.StartTimer(3);
            

            BackgroundLayer.CurrentLayer.EnableKetherFrame();
        }

        public void ApplyFrameChangeEvent(ChangeBackgournd changeBackgournd)
        {
            _changeAction = changeBackgournd;
        }
        
        public override void Update()
        {
            base.Update();
        }
        
        public override void FixedUpdate()
        {
            if (timer.started)
            {
                if (timer.RunTimer())
                {
                    earthQuake.enabled = false;
                }
            }

            // Before any StartVertiaclMovement call, _initalSpeed is 0 and the layer does not
            // move. After a ramp completes it holds the last target.
            float resultSpeed = _initalSpeed;

            if (speedTimer.started)
            {
                // The lerp is taken before RunTimer, so the step on which the timer finishes still
                // uses the lerped value before _initalSpeed snaps to the target.
                resultSpeed = Mathf.Lerp(_initalSpeed, _speed, speedTimer.Rate);
                if (speedTimer.RunTimer())
                {
                    _initalSpeed = _speed;
                    EnergyModel.instance.fillBlock = false;
                }
            }
            
            // In FixedUpdate, Time.deltaTime is the fixed timestep. For example, speed 20 with a
            // 0.02 step moves the layer 20 × 0.02 × 5 = 2 units.
            Tr.transform.Translate(Vector3.up * resultSpeed * Time.deltaTime * _speedFactor);
            if (Tr.transform.position.y>=_maxY)
            {
                Tr.transform.position = Vector3.zero;
                if (BossBase.backgroundMover)
                {
                    BossBase.backgroundMover.InitPoistion();
                }
            }
        }
    }

    
    /// <summary>
    /// Drives a gathering-energy particle system from a single 0-to-1 rate. LoadParticle must run
    /// before SetRate or TurnOn, since both use the loaded particle.
    /// </summary>
    public class EnergyConcentrateEffect : KetherLastEffectBase
    {
        /// <summary>
        /// Each MinMax maps the rate to a particle setting: the shape x-scale, the two start-speed
        /// bounds and the emission rate.
        /// </summary>
        private MinMax _shape = new MinMax(114,140);
        private MinMax _speedMin = new MinMax(10, 100);
        private MinMax _speedMax = new MinMax(1, 30);
        private MinMax _emit = new MinMax(200, 600);
        /// <summary>
        /// Highest 0.2 step reached so far. It starts at 0, so the first sound needs a rate above
        /// 0.2.
        /// </summary>
        private float _rate;
        /// <summary>
        /// Static, so every instance uses the same step size.
        /// </summary>
        private static float _rateDelta = 0.2f;
        private const string particleSrc = "Effect/SefiraBoss/Kether/EnergyConcentration";

        private Transform parent;
        private ParticleSystem particle;

        public EnergyConcentrateEffect(KetherLastBossBase bossBase): base(bossBase)
        {
            type = KetherLastEffectType.CONCENTRATION_LIGHT;
            parent = BossBase.EffectPivot;
            EnergyModel.instance.fillBlock = false;
        }

        public void LoadParticle()
        {
            GameObject go = Prefab.LoadPrefab(particleSrc);
            go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(0, -164, 0);
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            particle = go.GetComponent<ParticleSystem>();
            // Starts the particle at the low end of every range, and plays no sound because 0 is
            // not above _rate + 0.2.
            SetRate(0);
        }

        public void SetRate(float value)
        {
            value = Mathf.Clamp(value, 0, 1);
            float shape = _shape.GetLerp(value);
            // Both speed bounds are negated, so particles start with negative speed.
            float speedMin = -_speedMin.GetLerp(value);
            float speedMax = -_speedMax.GetLerp(value);
            float emit = _emit.GetLerp(value);

            var main = particle.main;
            var startspeed = main.startSpeed;
            startspeed.constantMin = speedMin;
            startspeed.constantMax = speedMax;
            main.startSpeed = startspeed;

            var shapeModule = particle.shape;
            var scale = shapeModule.scale;
            scale.x = shape;
            shapeModule.scale = scale;

            var _emission = particle.emission;
            _emission.rateOverTimeMultiplier = emit;

            // Advances one step per call at most. Calls with 0.25 then 0.41 each play the load
            // sound, leaving _rate at 0.2 and then 0.4, while a single jump from 0 to 1 plays one
            // sound and only moves _rate to 0.2.
            if (value > _rate + _rateDelta)
            {
                _rate += _rateDelta;
                BossBase.MakeKetherSound(KetherLastBossBase.LaserLoad);
            }
        }

        public void TurnOn()
        {
            particle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Runs a state machine through the Execution stages, one timer each, advancing in enum order
    /// until DONE. StartEffect begins at BRIGTHNESS, and the light column is spawned the first time
    /// the brightness curve reaches 2.
    /// </summary>
    public class FireLightEffect : KetherLastEffectBase
    {
        public enum Execution
        {
            GLOW,
            BRIGTHNESS,
            CLOSING,
            DONE
        }

        private const string particleSrc = "Effect/SefiraBoss/Kether/KetherLightColumn";
        private CameraFilterPack_Glow_Glow_Color glow;
        private CameraFilterPack_Colors_Brightness brightness;
        private AnimationCurve curve;

        private GameObject _particle;

        private Timer timer = new Timer();
        /// <summary>
        /// Durations are indexed by (int)execution, so this order must match the enum: GLOW 4,
        /// BRIGTHNESS 3, CLOSING 2, DONE 0.2.
        /// </summary>
        private static float[] _effectTime = new float[] { 4, 3, 2, 0.2f };
        private Execution execution;

        public FireLightEffect(KetherLastBossBase bossBase) : base(bossBase)
        {
            type = KetherLastEffectType.FIRE_LIGHT;
            execution = Execution.GLOW;
            brightness = Camera.main.gameObject.GetComponent<CameraFilterPack_Colors_Brightness>();
            if (brightness == null)
            {
                brightness = Camera.main.gameObject.AddComponent<CameraFilterPack_Colors_Brightness>();
            }
            brightness._Brightness = 1;
            brightness.enabled = false;

            // Intensity and precision are set only when the glow component is newly added.
            // Threshold and disabled state are reset every time.
            glow = Camera.main.GetComponent<CameraFilterPack_Glow_Glow_Color>();
            if (glow==null)
            {
                Color color = Color.yellow;
                ColorUtility.TryParseHtmlString("#FFED89FF", out color);
                glow = Camera.main.gameObject.AddComponent<CameraFilterPack_Glow_Glow_Color>();
                glow.Intensity = 3;
                glow.Precision = 1;
            }
            glow.Threshold = 1;
            glow.enabled = false;
            curve = SefiraBossUI.Instance.ketherWhiteGlowCurve;
        }

        public void StartEffect()
        {
            execution = Execution.BRIGTHNESS;
            ExecutionStart();
            if (EndingFilterUI.instance!=null)
            {
                EndingFilterUI.instance.FadeOut();
            }
            BossBase.MakeKetherSound(KetherLastBossBase.LaserPing);
        }

        public override void FixedUpdate()
        {
            // Each fixed step applies the current stage's progress first, then moves to the next
            // stage when the timer finishes.
            if (timer.started)
            {
                ExecutionUpdate();
                if (timer.RunTimer())
                {
                    ExecutionEnd();
                }
            }
        }
        
        private void ExecutionUpdate()
        {
            float rate = timer.Rate;
            switch (execution)
            {
                case Execution.GLOW:
                    float glowRate = Mathf.Lerp(1, 0, rate);
                    glow.Threshold = glowRate;
                    break;
                case Execution.BRIGTHNESS:
                    float brightnessRate = curve.Evaluate(rate);
                    brightness._Brightness = brightnessRate;
                    // The column loads only once, but LightOnEvent is raised on every fixed step
                    // while the curve value stays at or above 2.
                    if (brightnessRate >= 2)
                    {
                        if (_particle == null)
                        {
                            LoadLigthColumn();
                        }

                        if (BossBase.LightOnEvent!=null)
                        {
                            BossBase.LightOnEvent();
                        }
                    }
                    break;
                case Execution.CLOSING:
                    // The glow threshold rises from 0 to 1 with the timer, and brightness is
                    // switched off on each CLOSING step.
                    glow.Threshold = rate;
                    brightness.enabled = false;
                    break;
            }
        }

        private void LoadLigthColumn()
        {
            GameObject effect = Prefab.LoadPrefab(particleSrc);
            effect.transform.SetParent(BossBase.EffectPivot.transform);
            effect.transform.localPosition = new Vector3(0, -130, 0);
            effect.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            effect.transform.localScale = Vector3.one;

            _particle = effect;
        }

        private void ExecutionStart()
        {
            switch (execution)
            {
                case Execution.GLOW:
                    glow.enabled = true;
                    break;
                case Execution.BRIGTHNESS:
                    brightness.enabled = true;
                    break;
                case Execution.DONE:
                    // DONE switches off both filters, then runs its short timer before
                    // termination.
                    brightness.enabled = glow.enabled = false;
                    break;
            }
            timer.StartTimer(_effectTime[(int)execution]);
        }

        private void ExecutionEnd()
        {
            if (execution != Execution.DONE)
            {
                // Relies on the enum order to reach the next stage, and starts its timer
                // immediately.
                execution++;
                ExecutionStart();
            }
            else
            {
                BossBase.TerminateEffect(KetherLastEffectType.FIRE_LIGHT);
            }
        }
    }



    /// <summary>
    /// Sends the camera to a fixed point with a camera-attached particle and locks out player
    /// input. Once CameraMover reports arrival, it translates the camera upward every frame. When
    /// the camera's world y is at or below _cameraYStd, it adds the FADEOUT stage and terminates
    /// itself.
    /// </summary>
    public class MoveCameraEffect : KetherLastEffectBase
    {
        private const string particleSrc = "Effect/SefiraBoss/Kether/CameraConcentration";
        private GameObject _cameraAttached;
        private bool startMoving;
        private MinMax speed = new MinMax(10, 30);
        private float _cameraYStd = -500;

        private Timer _speedMultiplyTimer = new Timer();
        public MoveCameraEffect(KetherLastBossBase bossBase) : base(bossBase)
        {
            type = KetherLastEffectType.MOVE_CAMERA;
        }
        
        public void StartEffect()
        {
            LoadParticle();
            CameraMover.instance.StopMove();
            CameraMover.instance.CameraMoveEvent(new Vector3(0, -164, -10), 110);
            // OnArrived is the hand-off that starts the per-frame movement in Update.
            CameraMover.instance.SetEndCall(OnArrived);

            // The speed ramp starts here, not at arrival, so it may be partly done when movement
            // begins.
            _speedMultiplyTimer.StartTimer(10);

            // Deactivating the EventSystem object stops UI input from reaching the game's windows
            // during the ending.
            EventSystem.current.gameObject.SetActive(false);
            
            PlaySpeedSettingUI.instance.SetNormalSpeedForcely();
            PlaySpeedSettingUI.instance.enabled = false;
            CursorManager.instance.ForcelyCurserSet(MouseCursorType.NORMAL);
            GlobalBullet.GlobalBulletWindow.CurrentWindow.enabled = false;
            CreatureInfoWindow.CurrentWindow.CloseWindow();
            AgentInfoWindow.currentWindow.CloseWindow();
            CommandWindow.CommandWindow.CurrentWindow.CloseWindow();
        }
        
        public void OnArrived()
        {
            CameraMover.instance.enabled = false;
            startMoving = true;
        }

        public override void Update()
        {
            base.Update();
            if (startMoving)
            {
                float speedValue = speed.max;
                if (_speedMultiplyTimer.started)
                {
                    // The speed goes from 10 toward 30 as the ramp timer's rate advances.
                    speedValue = speed.GetLerp(_speedMultiplyTimer.Rate);
                }
                // Translate uses the camera's local space, so "up" follows the camera's rotation.
                Camera.main.transform.Translate(Vector3.up * Time.deltaTime * speedValue);
                if (Camera.main.transform.position.y <= _cameraYStd)
                {

                    var ef = BossBase.AddEffect(KetherLastEffectType.FADEOUT);
                    Terminate();
                }
            }
        }
        
        private void LoadParticle()
        {
            _cameraAttached = Prefab.LoadPrefab(particleSrc);
            _cameraAttached.transform.SetParent(Camera.main.transform);
            _cameraAttached.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            var dust = _cameraAttached.GetComponent<KetherBossDust>();
            // Settings on the camera's dust component; it does not compute its own scale, so the
            // scale is fixed at one.
            dust._stdY = 8.5f;
            dust.calculateScale = false;
            dust.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Fades the UI camera over 4 units of timer time by raising brightness from 1 to 2, bloom
    /// amount from 0 to 10 and bloom glow from 0 to 1. It then hands control to the boss's
    /// ToCredit. Initial filter values are written only when a component is newly added.
    /// </summary>
    public class FadeoutEffect : KetherLastEffectBase
    {
        /// <summary>
        /// Static ranges shared by every instance and never changed.
        /// </summary>
        private static MinMax _brightness = new MinMax(1, 2);
        private static MinMax _bloom_amount = new MinMax(0, 10);
        private static MinMax _bloom_glow = new MinMax(0, 1);
        private Camera _cam;
        private CameraFilterPack_Colors_Brightness brightness;
        private CameraFilterPack_Blur_Bloom bloom;
        private Timer _lifeTimer = new Timer();

        public FadeoutEffect(KetherLastBossBase bossBase) : base(bossBase)
        {
            // The camera is captured when the stage is constructed, so OnStart works on that
            // camera.
            _cam = UIActivateManager.instance.GetCam();
        }

        /// <summary>
        /// The property shares its name with its type. Inside this class, Camera.GetComponent
        /// therefore binds to this property's instance, not to the UnityEngine type.
        /// </summary>
        public Camera Camera
        {
            get { return _cam; }
        }

        public override void OnStart()
        {
            brightness = Camera.GetComponent<CameraFilterPack_Colors_Brightness>();
            if (brightness == null)
            {
                brightness = Camera.gameObject.AddComponent<CameraFilterPack_Colors_Brightness>();
                brightness._Brightness = 1;
            }

            bloom = Camera.GetComponent<CameraFilterPack_Blur_Bloom>();
            if (bloom == null)
            {
                bloom = Camera.gameObject.AddComponent<CameraFilterPack_Blur_Bloom>();
                bloom.Amount = 0;
                bloom.Glow = 0;
            }

            _lifeTimer.StartTimer(4);
        }

        public override void FixedUpdate()
        {
            if (_lifeTimer.started)
            {
                float rate = _lifeTimer.Rate;
                brightness._Brightness = _brightness.GetLerp(rate);
                bloom.Amount = _bloom_amount.GetLerp(rate);
                bloom.Glow = _bloom_glow.GetLerp(rate);

                if (_lifeTimer.RunTimer())
                {
                    BossBase.ToCredit();
                }
            }
        }
    }
}
