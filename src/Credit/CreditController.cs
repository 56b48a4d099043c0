/*
 * Plays the credits roll as two streams: support sections become pooled text units falling from
 * the top at random horizontal offsets, and every other section becomes new units rising from the
 * bottom one at a time. FixedUpdate drives both streams through timers. The logo rises first,
 * support text starts once the logo reaches the middle, and main text starts after MainStartDelay.
 * When the main sections run out, a last text rises and is pinned at the middle. After EndingDelay
 * the screen fades to black and CreditSceneController leaves the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Credit
{
    public class CreditController : MonoBehaviour
    {
        public static CreditController Controller { get; private set; }
        private void Awake()
        {
            Controller = this;
        }


        /// <summary>
        /// Number of support units made in Start; it caps how many support names can show at once.
        /// </summary>
        public int TextUnitPoolCount = 10;
        public RectTransform CreditTextLayer;
        public Text CurrentRegionDisplay;

        public float MainRevelFreq;
        public float MainAscendSpeed = 2f;
        public float MainStartDelay = 10f;
        public float MainExecutionDelay = 3f;


        public float LogoMoveFactor = 10f;

        public Image Logo;
        public Image CloseBlackImage;

        [Header("Prefab")]
        public GameObject CreditTextUnit;
        public GameObject CreditParticleUnit;

        [Header("RandomValue")]
        public MinMax TextRevealFreq;
        public MinMax TextSpeed;
        public MinMax TextLifeTime;
        public MinMax MainTypeVerticalAppearRange;
        /// <summary>
        /// Bands for the support text's horizontal offset; GetVerticalAppearPosition indexes into
        /// it, so it must not be empty.
        /// </summary>
        public List<MinMax> TextVerticalAppearList;

        public float EndingDelay = 2f;
        public float LastTextDelay = 5f;


        public float InitialDelay = 10f;
        public float CloseTime = 2f;
        [Header("Curves")]
        public AnimationCurve RegionAlphaCurve;

        #region Credit Management
        private List<CreditTextUnit> textUnits = new List<CreditTextUnit>();
        /// <summary>
        /// Holds only free units: GetPool takes from the front and ReturnPooledObject adds to the
        /// back.
        /// </summary>
        private List<CreditTextUnit> pool = new List<CreditTextUnit>();
        #endregion
        #region Sections
        private Queue<CreditSection> _mainSections = new Queue<CreditSection>();
        private CreditSection _currentMainSection;
        private Queue<CreditItem> _mainItems = new Queue<CreditItem>();
        private Timer _mainRevealTimer = new Timer();

        private Queue<CreditSection> _sections = new Queue<CreditSection>();
        private CreditSection _currentSection;
        private Queue<CreditItem> _items = new Queue<CreditItem>();
        private Timer _revealTimer = new Timer();

        private Timer _waitTimer = new Timer();
        private Timer _endTimer = new Timer();
        private Timer _lastTextDelayTimer = new Timer();
        /// <summary>
        /// While this runs, ExecuteItem skips about half of its reveals, which thins the support
        /// text during the first InitialDelay.
        /// </summary>
        private Timer _initialRevelDelayTimer = new Timer();


        #endregion

        private Timer _closeTimer = new Timer();

        private bool _isMovedScene;
        private bool _readyForEnd;

        private void Start()
        {
            // Loaded on demand so the list read below is filled even if no earlier scene loaded
            // it.
            if (!CreditManager.instance.IsLoaded)
            {
                GameStaticDataLoader.LoadCreditData();
            }

            var list = CreditManager.instance.list;

            _sections.Clear();
            _mainSections.Clear();

            if (list != null)
            {
                foreach (CreditSection section in list)
                {
                    if (section.sectionType == CreditSectionType.SUPPORT)
                    {
                        _sections.Enqueue(section);
                    }
                    else
                    {
                        _mainSections.Enqueue(section);
                    }
                }


            }
            else
            {
                FailureAction(-1);
            }

            textUnits.Clear();
            // Each unit is parented to the layer with a reset local transform and stays inactive
            // until Activate places and shows it.
            for (int i = 0; i < TextUnitPoolCount; i++)
            {
                var obj = Instantiate(CreditTextUnit);
                obj.transform.SetParent(CreditTextLayer);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

                textUnits.Add(obj.GetComponent<CreditTextUnit>());
                obj.gameObject.SetActive(false);
            }

            pool.AddRange(textUnits);
            // Dequeuing the first section of each stream here gives both item queues content
            // before FixedUpdate reads them.
            _revealTimer.StartTimer(TextRevealFreq.GetRandomFloat());


            ExecuteMainSection();

            ExecuteSection();

            _startImageMoved = false;
            // The logo starts 800 below center; support text waits until FixedUpdate has raised it
            // to 0.
            Logo.rectTransform.anchoredPosition = new Vector2(0f, -800f);
            _mainRevealTimer.StartTimer(MainStartDelay);


            _initialRevelDelayTimer.StartTimer(InitialDelay);

            CloseBlackImage.enabled = false;
        }

        private void FailureAction(int type)
        {
            switch (type)
            {
                case -1:
                    break;
            }
        }

        private void EndCredit()
        {
            // Keeps a repeated end from restarting the fade.
            if (_isMovedScene) { return; }

            _isMovedScene = true;
            CreditSceneController.Controller.SetNormalSpeed();
            _closeTimer.StartTimer(CloseTime);
            CloseBlackImage.enabled = true;
            SetBlackFadeAlpha(0f);
        }

        private void SetBlackFadeAlpha(float a)
        {
            var c = CloseBlackImage.color;
            c.a = a;
            CloseBlackImage.color = c;
        }

        private void Update()
        {
            if (gameObject.activeInHierarchy)
            {
                // Holding any key gives double speed and releasing it gives normal speed; matching
                // the exact scales 1 and 2 keeps each call from repeating every frame.
                if (Input.anyKey)
                {
                    if (Time.timeScale == 1f)
                    {
                        CreditSceneController.Controller.SetFastSpeed();
                    }
                }
                else
                {
                    if (Time.timeScale == 2f)
                    {
                        CreditSceneController.Controller.SetNormalSpeed();
                    }
                }
            }

        }

        private void FixedUpdate()
        {
            if (_initialRevelDelayTimer.started) { _initialRevelDelayTimer.RunTimer(); }

            if (_endTimer.started)
            {
                if (_endTimer.RunTimer())
                {
                    EndCredit();
                }
            }

            if (_lastTextDelayTimer.started)
            {
                if (_lastTextDelayTimer.RunTimer())
                {
                    MakeLastText();
                }
            }


            // When neither the reveal timer nor the wait timer is running, for example right after
            // a section change, an item is attempted on every step.
            if (_startImageHalfMoved)
            {
                if (_revealTimer.started)
                {
                    if (_revealTimer.RunTimer())
                    {
                        ExecuteItem();
                    }
                }
                else if (_waitTimer.started)
                {
                    if (_waitTimer.RunTimer())
                    {
                        ExecuteItem();
                    }
                }
                else
                {
                    ExecuteItem();
                }


            }

            // Each produced main text restarts this timer with the gap to the next one; once
            // _currentMainSection is null, nothing more is produced here.
            if (_mainRevealTimer.started)
            {
                if (_mainRevealTimer.RunTimer())
                {
                    if (_currentMainSection != null)
                    {
                        ExecuteMainItem();
                    }
                }
            }
            else
            {
                if (_currentMainSection != null)
                {
                    ExecuteMainItem();
                }
            }


            if (!_startImageMoved)
            {
                // With MainAscendSpeed 2 and a 0.02 step the logo rises 0.4 per step, so it
                // reaches 0 after 2000 steps and 800 after 4000. The checks run before the move,
                // so each flag is set one step after its line is crossed.
                var v = Time.deltaTime * MainAscendSpeed * 10f;
                var p = Logo.rectTransform.anchoredPosition;
                if (p.y >= 800f)
                {
                    _startImageMoved = true;
                }
                if (!_startImageHalfMoved)
                {
                    if (p.y >= 0)
                    {
                        _startImageHalfMoved = true;
                    }
                }
                p.y += v;
                Logo.rectTransform.anchoredPosition = p;
            }

            // The last text rises past the middle, and then its component is disabled to stop it.
            // Pinning it at 0 keeps this branch from starting the end timer a second time.
            if (lastTextUnit)
            {
                var rect = lastTextUnit.GetComponent<RectTransform>();
                var vec = rect.anchoredPosition;
                if (vec.y > 0)
                {
                    lastTextUnit.enabled = false;
                    rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0f);
                    _endTimer.StartTimer(EndingDelay);
                }
            }

            #region Close Process
            if (_closeTimer.started)
            {
                // Rate is read before RunTimer advances it, so the black alpha tracks the close
                // timer's progress up to the scene change.
                var v = _closeTimer.Rate;
                SetBlackFadeAlpha(v);
                if (_closeTimer.RunTimer())
                {
                    CreditSceneController.Controller.EndCreditScene();
                }
            }
            #endregion
        }




        /// <summary>
        /// With no main section left, the last text is scheduled and the current section is
        /// cleared, which stops main items in FixedUpdate.
        /// </summary>
        private void ExecuteMainSection()
        {
            if (_mainSections.Count == 0)
            {
                _lastTextDelayTimer.StartTimer(LastTextDelay);
                _currentMainSection = null;
                return;
            }
            _currentMainSection = _mainSections.Dequeue();

            _makeSectionName = true;

            _mainItems.Clear();
            foreach (var it in _currentMainSection.list)
            {
                _mainItems.Enqueue(it);
            }
        }

        private bool _makeSectionName;
        private void ExecuteMainItem()
        {
            // A finished section waits MainExecutionDelay before the next section's name appears.
            if (_mainItems.Count == 0)
            {
                /// Empty
                _mainRevealTimer.StartTimer(MainExecutionDelay);
                ExecuteMainSection();
                return;
            }

            if (_makeSectionName)
            {
                _makeSectionName = false;

                // Names containing "Japanese" get a box 200 high and a 2.5 gap to the next text;
                // other names keep height 100 and a 1 gap. Both use font 30.
                if (_currentMainSection.SectionName.Contains("Japanese"))
                {
                    MakeAscendText(_currentMainSection.SectionName, 2.5f, 30, 200);
                }
                else
                {
                    MakeAscendText(_currentMainSection.SectionName, 1f, 30, 100f);
                }


                return;
            }

            var item = _mainItems.Dequeue();
            MakeAscendText(item.name, MainRevelFreq);
        }





        private void ExecuteSection()
        {
            // After the last support section, _items stays empty, so every later call comes back
            // here.
            if (_sections.Count == 0)
            {
                _readyForEnd = true;
                return;
            }
            _currentSection = _sections.Dequeue();

            _items.Clear();
            foreach (var it in _currentSection.list)
            {
                _items.Enqueue(it);
            }
        }

        private void ExecuteItem()
        {
            if (_items.Count == 0)
            {
                /// Empty
                ExecuteSection();
                return;
            }
            // The unit is taken first so that the early random skip can hand it back to the end of
            // the pool.
            var usedPool = GetPool();

            if (_initialRevelDelayTimer.started)
            {
                if (UnityEngine.Random.value <= 0.5f && usedPool != null)
                {
                    ReturnPooledObject(usedPool);
                    Wait();
                    return;
                }
            }


            // No free unit means all pooled units are on screen, so the reveal is retried after
            // _poolWaitTime.
            if (usedPool == null)
            {
                Wait();
                return;
            }
            var item = _items.Dequeue();
            // The unit returns itself to the pool when its random lifetime ends.
            usedPool.Activate(item.name, TextLifeTime.GetRandomFloat(), TextSpeed.GetRandomFloat(), CreditSectionType.SUPPORT, 30);

            _revealTimer.StartTimer(TextRevealFreq.GetRandomFloat());
        }


        private bool _startImageMoved;
        private bool _startImageHalfMoved;

        /// <summary>
        /// Creates a new, unpooled unit that rises at MainAscendSpeed, then restarts the main
        /// reveal timer with nextTime. The lifetime of 10 has no effect, because Activate only uses
        /// it for SUPPORT units.
        /// </summary>
        private CreditTextUnit MakeAscendText(string text, float nextTime, int font = 40, float height = 100f)
        {
            var obj = Instantiate(CreditTextUnit);
            obj.transform.SetParent(CreditTextLayer);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
            obj.SetActive(false);


            var credit = obj.GetComponent<CreditTextUnit>();
            credit.Activate(text, 10f, MainAscendSpeed, CreditSectionType.MAIN, font);

            if(height != 100f)
            {
                var sd = credit.RectTransform.sizeDelta;
                sd.y = height;
                credit.RectTransform.sizeDelta = sd;
            }

            _mainRevealTimer.StartTimer(nextTime);
            return credit;
        }

        private static float _poolWaitTime = .4f;
        private void Wait()
        {
            _waitTimer.StartTimer(_poolWaitTime);
        }


        /// <summary>
        /// A second return of the same unit is ignored, so returns never duplicate a unit in the
        /// pool.
        /// </summary>
        public void ReturnPooledObject(CreditTextUnit unit)
        {
            if (pool.Contains(unit))
            {
                return;
            }



            pool.Add(unit);
            if (_readyForEnd)
            {
                if (pool.Count == TextUnitPoolCount)
                {
                }
            }
        }

        /// <summary>
        /// Kept so FixedUpdate can stop it at the middle and start the end timer.
        /// </summary>
        private void MakeLastText()
        {
            var credit = MakeAscendText(CreditManager.instance.LastText, 1f);
            lastTextUnit = credit;
        }
        private CreditTextUnit lastTextUnit;

        public CreditTextUnit GetPool()
        {
            if (pool.Count == 0)
            {
                return null;
            }
            var p = pool[0];
            pool.Remove(p);

            return p;
        }

        /// <summary>
        /// Picks a band with UnityEngine.Random.Range, upper bound excluded, then a value inside
        /// that band; CreditTextUnit uses the result as its x.
        /// </summary>
        public float GetVerticalAppearPosition()
        {
            int index = Random.Range(0, TextVerticalAppearList.Count);
            return TextVerticalAppearList[index].GetRandomFloat();
        }
    }
}
