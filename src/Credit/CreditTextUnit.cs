/*
 * A credit line that moves across the text layer on each fixed step. Activate sets it up in one of
 * two ways. A support line falls from just above the layer; its lifetime fades it by
 * RegionAlphaCurve, spawns one particle near its end and then returns it to the controller's pool.
 * A main line rises in black from just below the layer and has no lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Credit
{
    public class CreditTextUnit : MonoBehaviour
    {
        public RectTransform RectTransform { get; private set; }
        public bool IsEnabled
        {
            get
            {
                // Main units move until their component is disabled; support units move only while
                // their lifetime runs.
                return type != CreditSectionType.SUPPORT || _lifeTime.started;
            }
        }
        public float SpeedFactor = 10f;


        public Text creditTextUi;

        private bool _particleGen;
        private float speedValue = 1f;

        private Timer _lifeTime = new Timer();
        private AnimationCurve _curve;

        private CreditSectionType type = CreditSectionType.SUPPORT;

        void Awake()
        {
            RectTransform = creditTextUi.rectTransform;
        }

        void Start()
        {
            if(_curve == null)
            {
                // The curve is taken from the controller only if none was set.
                _curve = CreditController.Controller.RegionAlphaCurve;
            }
        }


        public void Activate(string creditName, 
            float time, float speed, CreditSectionType type = CreditSectionType.SUPPORT,
            int fontsize = 40)
        {
            creditTextUi.text = creditName;
            creditTextUi.resizeTextMaxSize = fontsize;
            SetAlpha(1f);
            _particleGen = false;
            this.type = type;

            var layer = CreditController.Controller.CreditTextLayer;

            // 세션 인물/명칭 관련은 텍스트가 상승하도록, 지원 관련은 하강하도록

            float p = 0;
            float x = 0f;
            if (type == CreditSectionType.SUPPORT)
            {
                speedValue = speed;
                var rect = layer.rect;
                // Starts half the layer height plus half its own height above the anchor; with a
                // 1080 layer and a 100 box that is 590.
                p = (rect.height + RectTransform.sizeDelta.y) * 0.5f;
                x = CreditController.Controller.GetVerticalAppearPosition();
              

                _lifeTime.StartTimer(time);
            }
            else
            {
                // The negated speed makes FixedUpdate's subtraction raise main units.
                speedValue = -speed;
                p = -(layer.rect.height + RectTransform.sizeDelta.y) * .5f;
                x = 0f;
                creditTextUi.color = Color.black;
                creditTextUi.GetComponent<Outline>().enabled = false;
            }
            

            RectTransform.anchoredPosition = new Vector2(x, p);
            this.gameObject.SetActive(true);
        }

        private void End()
        {
            // The unit is hidden before it returns, so the pool only holds inactive units.
            SetAlpha(0f);
            this.gameObject.SetActive(false);
            CreditController.Controller.ReturnPooledObject(this);
        }

        private void MakeParticle()
        {
            // Converts the text's position through the main camera, puts it on z 0 and drops it
            // 7.5 below.
            var pos = Camera.main.ScreenToWorldPoint(this.RectTransform.position);

            var particle = Instantiate(CreditController.Controller.CreditParticleUnit);
            pos.z = 0;
            pos.y -= 7.5f;
            particle.transform.position = pos;
            particle.transform.localScale = Vector3.one;
            particle.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        private void FixedUpdate()
        {
            if (!IsEnabled) { return; }
            // With SpeedFactor 10, speed 2 and a 0.02 step, a unit moves 0.4 per step.
            var v = Time.deltaTime * SpeedFactor * speedValue;
            var p = RectTransform.anchoredPosition;
            p.y -= v;
            RectTransform.anchoredPosition = p;

            if (_lifeTime.started)
            {
                var value = _curve.Evaluate(_lifeTime.Rate);
                SetAlpha(value);
                // Only one particle is made per activation, since Activate resets _particleGen.
                if (_lifeTime.Rate > 0.9f)
                {
                    if (!_particleGen)
                    {
                        _particleGen = true;
                        MakeParticle();
                    }
                }

                if (_lifeTime.RunTimer())
                {
                    End();
                }
            }
        }


        private void SetAlpha(float a)
        {
            var color = creditTextUi.color;
            color.a = a;
            creditTextUi.color = color;
        }
    }
}
