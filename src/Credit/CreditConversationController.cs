/*
 * Shows a fixed sequence of localized lines before the credits. The panel fades in, and then each
 * line fades in, stays for _conv_displayTime, waits for any key and fades out. After the last line
 * the panel fades out and CreditSceneController is told to switch to the credits. One fade timer
 * serves all four fades: the target and direction fields record which fade is running, and
 * FadeUpdate picks the next step when it completes. Init must run before StartConversation to fill
 * the queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Credit
{
    public class CreditConversationController : MonoBehaviour
    {
        public CanvasGroup RootCanvasGroup;
        public Text ConversationText;


        public AnimationCurve _fadeInCurve;
        public AnimationCurve _fadeOutCurve;
        public float _conv_displayTime = 1f;
        public float _conv_fadeTime = 0.25f;
        public float _conv_root_fadeTime = 1f;

        private Timer _fadeTimer = new Timer();
        private Timer _displayTime = new Timer();

        public enum FadeType
        {
            IN,
            OUT
        }
        /// <summary>
        /// These values make target plus FadeType a unique code, e.g. TEXT with OUT gives 21, and
        /// FadeUpdate's switch depends on them.
        /// </summary>
        public enum FadeTarget
        {
            ROOT = 10,
            TEXT = 20
        }

        private const string _defaultFormat = "day50_ayin_{0}";

        private StringBuilder _stringBuilder = new StringBuilder();

        private Queue<int> _textQueue = new Queue<int>();
        /// <summary>
        /// Indexes that GetText formats into _defaultFormat, shown in this order.
        /// </summary>
        private static int[] _post_format_index = new int[]
        {
            31, 32, 33, 34, 35, 36, 37, 38, 39, 40
        };
        
        public void Init()
        {
            _textQueue.Clear();
            for (int i = 0; i < _post_format_index.Length; i++)
            {
                _textQueue.Enqueue(_post_format_index[i]);
            }
            RootCanvasGroup.alpha = 0f;
            SetTextAlpha(0f);
        }

        public void StartConversation()
        {
            // The panel fades in over the root time; ExecuteText is called only once that fade
            // finishes.
            _fadeTimer.StartTimer(_conv_root_fadeTime);
            _currentFadeTarget = FadeTarget.ROOT;
            _currentFadeType = FadeType.IN;
            _isEnabled = true;
        }
        private bool _isEnabled;



        private FadeType _currentFadeType;

        private FadeTarget _currentFadeTarget = FadeTarget.ROOT;
        public void EndConversation()
        {            
            _isEnabled = false;
            CreditSceneController.Controller.OnEndConversation();
        }

        private void FadeUpdate()
        {
            // The curve is evaluated on the timer's progress before RunTimer advances it.
            var rate = _fadeTimer.Rate;
            var value = GetFadeValue(rate);

            if(_currentFadeTarget == FadeTarget.ROOT)
            {
                RootCanvasGroup.alpha = value;
            }
            else
            {
                SetTextAlpha(value);
            }

            int tar = (int)_currentFadeTarget + (int)_currentFadeType;
            if (_fadeTimer.RunTimer())
            {
                // A root fade-in starts the first line and a root fade-out ends the conversation.
                // A text fade-in starts the display time, and a text fade-out moves on to the next
                // line.
                switch (tar)
                {
                    // 시작 
                    case 10 + 0:
                        {
                            RootCanvasGroup.alpha = 1f;
                            ExecuteText();
                        }
                        break;
                    //  종료
                    case 10 + 1:
                        {
                            RootCanvasGroup.alpha = 0f;
                            EndConversation();
                        }
                        break;
                    //  문자 시작
                    case 20 + 0:  
                        {
                            SetTextAlpha(1f);
                            _displayTime.StartTimer(_conv_displayTime);
                        }
                        break;
                    //  문자 종료
                    case 20 + 1:
                        {
                            SetTextAlpha(0f);
                            ExecuteText();
                        }
                        break;
                    default:
                        break;
                }
            }

        }
        
        
        private float GetFadeValue(float rate)
        {
            switch (_currentFadeType)
            {
                case FadeType.IN:
                    return _fadeInCurve.Evaluate(rate);
                case FadeType.OUT:
                    return _fadeOutCurve.Evaluate(rate);
                default:
                    return 0f;
            }
        }
        
        private void SetTextAlpha(float a)
        {
            // Clamped so that curve values outside 0..1 don't reach the color.
            a = Mathf.Clamp(a, 0f, 1f);
            var color = ConversationText.color;
            color.a = a;
            ConversationText.color = color;
        }

        
        
        private string GetText(int index)
        {
            // The shared builder is emptied before each format, so the key holds only this index.
            _stringBuilder.Length = 0;
            _stringBuilder.AppendFormat(_defaultFormat, index);
            return LocalizeTextDataModel.instance.GetText(_stringBuilder.ToString());
        }

        private void ExecuteText()
        {
            // An empty queue ends with the panel fading out instead of showing another line.
            if (_textQueue.Count == 0)
            {
                _currentFadeType = FadeType.OUT;
                _currentFadeTarget = FadeTarget.ROOT;
                _fadeTimer.StartTimer(_conv_root_fadeTime);
            }
            else
            {
                var text = GetText(_textQueue.Dequeue());
                ConversationText.text = text;
                _currentFadeTarget = FadeTarget.TEXT;
                _currentFadeType = FadeType.IN;
                _fadeTimer.StartTimer(_conv_fadeTime);
            }            
        }

        
        
        
        private void Start()
        {        
        }
        
        private void Update()
        {
        }

        private void FixedUpdate()
        {
            // Nothing runs before StartConversation or after EndConversation.
            if (!_isEnabled) return;

            if (_fadeTimer.started)
            {
                FadeUpdate();
            }
            else
            {
                // When the display time expires, the key check below takes over; key presses
                // during a fade or the display time are ignored.
                if (_displayTime.started)
                {
                    if (_displayTime.RunTimer())
                    {
                    }
                }
                else
                {
                    if (Input.anyKey)
                    {
                        // Any key fades the current line out, and that fade then calls ExecuteText
                        // for the next one.
                        _currentFadeTarget = FadeTarget.TEXT;
                        _currentFadeType = FadeType.OUT;
                        _fadeTimer.StartTimer(_conv_fadeTime);
                    }
                }
            }
        }
    }
}
