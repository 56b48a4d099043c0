/*
 * Types dialogue text into a Text component one character at a time and keeps a blinking "next"
 * marker placed just after the last character. SetText splits the input into sentences and
 * space-ended words, then pre-wraps the words with newlines so they fit the box width. It then
 * starts the ProcessText coroutine, which advances a sentence index and a character index shared
 * with OnClick. OnClick completes the current sentence at once, and Update re-places the marker
 * once every sentence has been shown. Awake must run before SetText because Init uses the marker's
 * Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(Text))]
[RequireComponent(typeof(RectTransform))]
public class DialogueDisplay : MonoBehaviour
{
    private Text _textUI;
    private float _textWidth;

    private List<Dialogue> _dialogue = new List<Dialogue>();
    private int _sentenceIdx;
    private int _charIdx;
    private float _timeWait;
    private bool _pause;
    private bool _nowProcessing;
    private Coroutine _processRoutine;

    private GameObject _nextGuide;
    private Animator _nextGuideAnim;
    private RectTransform _nextGuideRect;

    private readonly string[] _delimeters = new string[]
    {
    };
    private readonly string _tempDelimeters = "|";

    private bool _blinkState = true;

    public bool nowProcessing { get { return _nowProcessing; } }
    
    /// <summary>
    /// 포지션 설정 안해도 알아서 옆에 붙게
    /// </summary>
    private void Awake()
    {
        // The marker is created at this object's position and parented to it, so later
        // anchoredPosition values are relative to the text box.
        _nextGuide = Instantiate(Resources.Load("Prefabs/Story/NextGuide", typeof(GameObject))) as GameObject;
        _nextGuide.transform.position = transform.position;
        _nextGuide.transform.SetParent(transform);

        _nextGuideAnim = _nextGuide.GetComponent<Animator>();
        _nextGuideAnim.SetBool("Blink", false);
        _nextGuideRect = _nextGuide.GetComponent<RectTransform>();
        // Init runs only after _nextGuideAnim is assigned, because it calls SetBool on it.
        Init();
    }

    private void Update()
    {
        // The marker is re-placed every frame only after typing is finished, so it follows the
        // text if layout changes.
        if (_sentenceIdx >= _dialogue.Count)
        {
            TextGenerator gen = _textUI.cachedTextGenerator;
            // 글자가 아무것도 없으면 리턴
            if (gen.characterCount == 0)
                return;

            // The marker sits 30 units right of and 20 below the last character's cursor position.
            _nextGuideRect.anchoredPosition = new Vector2(gen.characters[gen.characterCount - 1].cursorPos.x + 30,
                gen.characters[gen.characterCount - 1].cursorPos.y - 20);
        }
    }

    /// <summary>
    /// Shows every sentence up to the current one in full, then moves to the next sentence so
    /// typing resumes there. It returns false once no sentences are left.
    /// </summary>
    public bool OnClick()
    {
        if (_sentenceIdx >= _dialogue.Count)
            return false;

        _pause = true;

        string str = string.Empty;

        for (int i = 0; i <= _sentenceIdx; i++)
        {
            str += _dialogue[i].Sentence;
        }

        _textUI.text = str;
        _sentenceIdx++;
        _charIdx = 0;
        _pause = false;
        return true;
    }

    public void StopBlink()
    {
        _nextGuideAnim.SetBool("Blink", false);
    }

    public void OnOffBlink(bool state)
    {
        _blinkState = state;
        if (!_blinkState && _nextGuideAnim != null)
        {
            StopBlink();
        }
    }

    /// <summary>
    /// The text box width is re-read by Init on each call, so a resize before SetText changes where
    /// lines break.
    /// </summary>
    public void SetText(string str)
    {
        if (_processRoutine != null)
        {
            StopCoroutine(_processRoutine);
            _processRoutine = null;
            _nowProcessing = false;
        }
        Init();
        
        for (int i = 0; i < _delimeters.Length; i++)
            str = str.Replace(_delimeters[i], _delimeters[i] + _tempDelimeters);

        // Text already containing "|" is split into separate sentences here as well.
        string[] parsePara = str.Split(_tempDelimeters.ToCharArray());

        foreach (string elem in parsePara)
        {
            //짧은 단위로 일단 짜름
            string[] parseSen = elem.Replace(" ", " " + _tempDelimeters).Split(_tempDelimeters.ToCharArray());
            
            _dialogue.Add(new Dialogue(parseSen));
        }

        _textUI.text = string.Empty;
        
        //길이제한에 맞게 개행처리
        bool firstSkip = true;
        foreach (Dialogue sen in _dialogue)
        {
            for (int i = 0; i < sen._words.Length; i++)
            {
                string previewStr = _textUI.text;
                _textUI.text += sen._words[i];
                // If a word overflows the line, it gets a leading newline and moves to the next
                // line.
                if (_textUI.preferredWidth > _textWidth)
                    sen._words[i] = "\n" + sen._words[i];

                _textUI.text = previewStr + sen._words[i];
                // The word is still too wide on its own line, so it is rebuilt one character at a
                // time and a newline is inserted before the first character that overflows.
                if (_textUI.preferredWidth > _textWidth)
                {
                    _textUI.text = previewStr;
                    string tmp = string.Empty;
                    for (int j = 0; j < sen._words[i].Length; j++)
                    {
                        _textUI.text += sen._words[i][j];
                        if (_textUI.preferredWidth > _textWidth)
                        {
                            sen._words[i] = sen._words[i].Insert(j, "\n");
                                _textUI.text = previewStr + tmp + "\n";

                        }
                        tmp += sen._words[i][j];
                    }
                    
                    _textUI.text = previewStr + sen._words[i];
                }
            }
        }
        
        try
        {
            // Removes the newline added when the very first word alone is wider than the box. An
            // empty input leaves one sentence made of an empty word, so Sentence[0] throws and the
            // text is cleared.
            if (_dialogue[0].Sentence[0] == '\n')
                _dialogue[0]._words[0] = _dialogue[0]._words[0].Remove(0, 1);
        }
        catch (IndexOutOfRangeException e)
        {
            Debug.LogError(e);
            _textUI.text = string.Empty;
            return;
        }

        _textUI.text = string.Empty;
        _processRoutine = StartCoroutine(ProcessText(_timeWait));
    }

    private bool IsEnglish(char c)
    {
        return ('a' <= c && c <= 'z') || ('A' <= c && c <= 'Z');
    }

    /// <summary>
    /// Each character waits waitTime, but ASCII letters wait half as long (0.06 s becomes 0.03 s),
    /// and each sentence starts after one extra full wait.
    /// </summary>
    private IEnumerator ProcessText(float waitTime)
    {
        _nowProcessing = true;

        while (_sentenceIdx < _dialogue.Count)
        {
            yield return new WaitForSeconds(waitTime);

            // The sentence index is checked again because OnClick can advance it while this loop
            // is waiting.
            while (_sentenceIdx < _dialogue.Count && _charIdx < _dialogue[_sentenceIdx].Sentence.Length)
            {
                float multi = 1.0f;

                if (!_pause)
                {
                    string currentSentence = _dialogue[_sentenceIdx].Sentence;
                    char c = currentSentence[_charIdx++];
                    
                    if (IsEnglish(c))
                        multi = 0.5f;

                    _textUI.text += c;
                }

                yield return new WaitForSeconds(waitTime * multi);
            }
            
            _charIdx = 0;
            _sentenceIdx++;
        }

        TextGenerator gen = _textUI.cachedTextGenerator;

        // Places the marker after the last typed character and starts blinking only if blinking is
        // still allowed.
        _nextGuideRect.anchoredPosition = new Vector2(gen.characters[gen.characterCount - 1].cursorPos.x + 30,
           gen.characters[gen.characterCount - 1].cursorPos.y - 20);

        if(_blinkState)
            _nextGuideAnim.SetBool("Blink", true);

        _nowProcessing = false;
    }

    private void Init()
    {
        _nextGuideAnim.SetBool("Blink", false);
        _textUI = GetComponent<Text>();
        _textWidth = GetComponent<RectTransform>().rect.width;
        _dialogue.Clear();
        _sentenceIdx = 0;
        _charIdx = 0;
        _timeWait = 0.06f;
        _pause = false;
    }

    private class Dialogue
    {
        public string[] _words;

        public Dialogue(string[] w)
        {
            _words = w;
        }

        /// <summary>
        /// Rebuilt by joining the words on every read, so it always reflects the newlines inserted
        /// during wrapping.
        /// </summary>
        public string Sentence
        {
            get
            {
                string str = string.Empty;
                for (int i = 0; i < _words.Length; i++)
                {
                    str += _words[i];
                }
                return str;
            }
        }
    }
}
