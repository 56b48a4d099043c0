/*
 * Keeps an endless vertical backdrop under a descending camera. Init builds two copies of
 * RenderedSprite stacked one image-height apart, the second flipped vertically so their edges
 * meet. Each Update runs Check, which moves the higher copy to just below the other once the
 * camera's lower edge nears the bottom. A countdown shared by Init and Check fires Effect every
 * Frequnet swaps: it turns on a camera quake filter that Update switches off a second later,
 * attaches dust to the camera and asks the boss for a rumble. TurnOn fades both copies in, and
 * KetherBlackFrame separately jitters one object.
 */
using UnityEngine;

namespace KetherBoss
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class KetherBackgroundMover : MonoBehaviour
    {
        #region kether_mv

        [Header("Attributes")]
        /// <summary>
        /// How we scale our background - our background is always square.
        /// scaleFactor is a simple ratio and is 12x by default. This mean if
        /// a background is 1024x1024 pixels, it becomes a 12288x12288 background
        /// on screen.
        /// </summary>
        public float scaleFactor = 12f;

        /// <summary>
        /// How high the SpriteBackground starts at
        /// </summary>
        public float initialPosition = -200f;

        private CameraFilterPack_FX_EarthQuake earthQuake;

        /// <summary>
        /// Runs while the quake filter is on; when RunTimer reports it finished, Update disables
        /// the filter.
        /// </summary>
        private UnscaledTimer _earthQuakeDisabler = new UnscaledTimer();
        /// <summary>
        /// Drives the fade-in started by TurnOn, lasting _activateTime seconds.
        /// </summary>
        private UnscaledTimer _activateTimer = new UnscaledTimer();
        private float _activateTime = 4f;

        #endregion kether_mv

        const float half = .5f;
        public float cameraSpacing = 10f;
        public Sprite RenderedSprite;
        public Material material;
        private int _current;
        private float _height; //its always square
        private bool _init;
        /// <summary>
        /// Number of swaps between effects; after Init the first effect comes after half as many,
        /// e.g. 5 gives (int)2.5 = 2 swaps.
        /// </summary>
        public int Frequnet = 5;
        /// <summary>
        /// Counts down by one per swap in Check and is reset to Frequnet when it reaches zero.
        /// </summary>
        private int _frequncy = 0;
        /// <summary>
        /// The two background copies; index order says nothing about which is higher, so Check
        /// works that out each frame.
        /// </summary>
        private GameObject[] _rendered;

        public SpriteRenderer Reference
        {
            get;
            private set;
        }

        public Camera Camera
        {
            get; private set;
        }

        void Start()
        {
        }

        void OnEnable()
        {
            // Builds the images on first enable, or again if the first one has been destroyed.
            if (_rendered == null || !_rendered[0])
            {
                this.Init();
            }
        }

        public void TurnOn()
        {
            _activateTimer.StartTimer(_activateTime);
            // Starts both images black and fully transparent; Update raises the value towards 1 as
            // the timer runs. Needs Init to have built _rendered.
            SetColor(0f);
        }

        public void SetColor(float val)
        {
            foreach (var it in _rendered)
            {
                var sr = it.GetComponent<SpriteRenderer>();
                var col = sr.color;
                // All four channels get the same value, so the fade goes from black to the
                // sprite's own colours as well as from clear to opaque.
                col.a = col.b = col.g = col.r = val;
                sr.color = col;
            }
        }

        public void Init()
        {
            // Without a sprite nothing is built, _init stays false and Check never runs.
            if (!RenderedSprite)
            {
                return;
            }
            if (Reference == null)
            {
                Reference = gameObject.GetComponent<SpriteRenderer>();
            }
            if (Camera == null)
            {
                Camera = Camera.main;
                earthQuake = Camera.GetComponent<CameraFilterPack_FX_EarthQuake>();
            }

            this.transform.localPosition = new Vector3(0, initialPosition, 0);
            // Removes images from an earlier Init so only the two new ones remain.
            for (int i = transform.childCount - 1; i >= 0; --i)
            {
                Transform it = transform.GetChild(i);
                if (it == transform) continue;//self
                DestroyImmediate(it.gameObject);
            }

            _rendered = new GameObject[2];

            var go = new GameObject("Background Image 1");
            var sp = go.AddComponent<SpriteRenderer>();
            sp.sprite = RenderedSprite; //same sprite as the reference
            sp.sortingOrder = Reference.sortingOrder;
            sp.sortingLayerID = Reference.sortingLayerID;
            // On-screen height of one copy; e.g. a sprite 10 units tall at scale 12 gives 120.
            _height = sp.size.y * scaleFactor;
            go.transform.SetParent(transform);
            go.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
            go.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // A centre at minus half a height puts this copy's top edge at the mover's origin;
            // with 120 it spans 0 to -120 locally.
            go.transform.localPosition = new Vector3(0, -_height * half, 0);
            _rendered[0] = go;

            go = new GameObject("Background Image 2");
            sp = go.AddComponent<SpriteRenderer>();
            sp.sprite = RenderedSprite; //same sprite as the reference
            sp.sortingOrder = Reference.sortingOrder;
            sp.sortingLayerID = Reference.sortingLayerID;
            go.transform.SetParent(transform);
            // Negative x scale plus a 180-degree turn about z cancel in x and flip y, so this copy
            // is the first one upside down and the rows at their shared edge match.
            go.transform.localScale = new Vector3(-scaleFactor, scaleFactor, 1);
            go.transform.localRotation = Quaternion.Euler(0, 0, -180);
            // A centre at -1.5 heights places it directly under the first; with 120 it spans -120
            // to -240.
            go.transform.localPosition = new Vector3(0, -_height * 3f * half, 0);
            _rendered[1] = go;

            _init = true;
            _frequncy = (int)(Frequnet * .5f);
        }

        void Update()
        {
            if (_activateTimer.started)
            {
                float t = _activateTimer.Rate;

                // Rate is read before RunTimer, so the final frame forces full colour.
                if (_activateTimer.RunTimer())
                {
                    t = 1f;
                }
                SetColor(t);
            }


            if (_init)
            {
                Check();
            }


            if (_earthQuakeDisabler.started)
            {
                if (_earthQuakeDisabler.RunTimer())
                {
                    earthQuake.enabled = false;
                }
            }

        }

        void Check()
        {
            float distance = Camera.orthographicSize;
            float CameraPos = Camera.transform.position.y;
            int downer = 0;
            int upper = 0;
            // The lower copy has the smaller world y; the other one is the one that gets moved.
            if (_rendered[0].transform.position.y > _rendered[1].transform.position.y)
            {
                downer = 1;
                upper = 0;
            }
            else
            {

                downer = 0;
                upper = 1;
            }

            Transform holdingtransform = _rendered[downer].transform;
            // Bottom edge of the lower copy plus cameraSpacing, compared with the camera's lower
            // edge, since orthographic size is half the view height.
            float holdingY = holdingtransform.position.y - half * _height + cameraSpacing;
            float camPosy = CameraPos - distance;
            // Worked case: height 120 and lower copy centred at -180 give -230; a camera at -225
            // with size 8.5 has its lower edge at -233.5, so the upper copy at -60 jumps to -300.
            // At most one copy moves per frame, and there is no upward case.
            if (camPosy < holdingY)
            {
                var tmp = _rendered[upper].transform;
                // This sets the world position, so x and z become 0 whatever the parent's
                // position.
                tmp.transform.position = new Vector3(0, tmp.transform.position.y - 2f * _height, 0);

                --_frequncy;
                if (_frequncy <= 0)
                {
                    _frequncy = Frequnet;
                    Effect();
                }
            }
        }


        public void Effect()
        {
            if (!earthQuake)
            {
                earthQuake = Camera.GetComponent<CameraFilterPack_FX_EarthQuake>();
            }

            // The filter stays on for one second; Update turns it off when this timer ends.
            _earthQuakeDisabler.StartTimer(1);
            earthQuake.enabled = true;
            
            
            var dustObject = Prefab.LoadPrefab("Effect/SefiraBoss/Kether/CameraDust");
            dustObject.transform.SetParent(UnityEngine.Camera.main.transform);
            // The dust follows the main camera; KetherBossDust then sets its local position and
            // scale from the camera size.
            dustObject.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            var dust = dustObject.GetComponent<KetherBossDust>();
            dust.transform.localScale = Vector3.one;

            // Any exception, such as the current boss not being a KetherLastBossBase, is
            // swallowed, so the effect ends without sound.
            try
            {
                (SefiraBossManager.Instance.CurrentBossBase as KetherLastBossBase).MakeKetherSound(KetherLastBossBase.ShakeMove);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Puts both copies back where Init placed them without touching the swap countdown; needs
        /// Init to have run.
        /// </summary>
        public void InitPoistion()
        {
            _rendered[0].transform.localPosition = new Vector3(0, -_height * half, 0);
            _rendered[1].transform.localPosition = new Vector3(0, -_height * 3f * half, 0);

        }
    }

    /// <summary>
    /// Shakes _target around its starting local position at random intervals while TurnOnEarthQuake
    /// is true.
    /// </summary>
    public class KetherBlackFrame : MonoBehaviour
    {
        public bool TurnOnEarthQuake
        {
            get
            {
                return _turnOnEarthQuake;
            }
            set
            {
                // Turning the shake off puts the target back at its start position.
                OnSetTrigger(value);
            }
        }

        private static float _earthQuakeFreqMin = .05f;
        private static MinMax _earthquakeValue = new MinMax(-1, 1);
        private float _earthQuakeElap;
        private Vector3 _targetInitialPos;

        public GameObject _target;
        public float _earthQuake_X = 1;
        public float _earthQuake_Y = 1;
        public float _earthQuakeFreq = .2f;
        /// <summary>
        /// Interval range for the next jump; Start replaces its upper bound with _earthQuakeFreq.
        /// </summary>
        MinMax _eqFreq = new MinMax(_earthQuakeFreqMin, 1f);
        private bool _turnOnEarthQuake = true;
        private Vector3 _startPos = Vector3.zero;

        // Use this for initialization
        void Start()
        {
            _eqFreq.max = _earthQuakeFreq;
            _targetInitialPos = _target.transform.localPosition;
            // The first jump comes after one full _earthQuakeFreq.
            _earthQuakeElap = _earthQuakeFreq;
            _startPos = _target.transform.localPosition;

        }

        void OnSetTrigger(bool state)
        {
            if (_turnOnEarthQuake && !state)
            {
                _target.transform.localPosition = _startPos;
            }
            _turnOnEarthQuake = state;
        }

        void FixedUpdate()
        {
            if (TurnOnEarthQuake)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step, so this countdown follows
                // physics time.
                _earthQuakeElap -= Time.deltaTime;
                if (_earthQuakeElap < 0f)
                {
                    _earthQuakeElap = _eqFreq.GetRandomFloat();
                    // Offsets from _earthquakeValue are scaled by _earthQuake_X and _earthQuake_Y
                    // and always added to the initial position, so the shake never drifts.
                    float x = _earthQuake_X * _earthquakeValue.GetRandomFloat();
                    float y = _earthQuake_Y * _earthquakeValue.GetRandomFloat();
                    Vector3 val = new Vector3(_targetInitialPos.x + x, _targetInitialPos.y + y, _targetInitialPos.z);
                    _target.transform.localPosition = val;
                }
            }
        }

    }
}
