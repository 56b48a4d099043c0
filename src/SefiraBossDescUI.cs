/*
 * Shows a text string as a row of separately animated glyphs that fade in, appear one by one,
 * jitter and then fade out and destroy themselves. A static factory loads the prefab, picks the
 * target canvas and placement ratios and calls SetFont, InitCanvas and then InitText or
 * InitTextOnFinish. The init step clones the hidden refText once per non-space character into
 * textList, starts the timers and lays the glyphs out with SetList. Update then drives the shared
 * timers and textList each frame until the disable fade ends, when it notifies baseScript and
 * destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SefiraBossDescUI : MonoBehaviour
{
    /// <summary>
    /// Resource path every factory method passes to Prefab.LoadPrefab.
    /// </summary>
    public const string Src = "Effect/SefiraBoss/SefiraBossTextUI";

    public FontType fontType;

    public Font _font;
    public Text refText;
    public Text debugStatusText;
    /// <summary>
    /// Source string; each non-space character becomes its own glyph object, while spaces only
    /// widen the gap before the next glyph.
    /// </summary>
    public string text = string.Empty;

    [Header("double value needed")]
    public int fontSize = 20;
    public float spacing = 3.0f;
    public float additionalSpaceWidth = 10.0f;
    /// <summary>
    /// Width of one space in the current font at fontSize, measured by SetFont and added by SetList
    /// before any glyph that follows a space.
    /// </summary>
    private float spaceWidth;

    [Header("Scale")]
    public float small_min = 1.0f;
    public float small_max = 1.2f;
    public float big_min = 1.0f;
    public float big_max = 1.2f;

    [Header("Rotation")]
    public float rot_min;
    public float rot_max;

    [Header("Root_Rotation")]
    public float root_rot_min;
    public float root_rot_max;

    [Header("Activation")]
    public float enableTime = 5.0f;
    public float disableTime = 1.0f;

    [Header("Alpha")]
    public float startAlpha = 0.3f;
    public float endAlpha = 1.0f;
    public float alphaTransitionTime = 1.0f;

    [Header("Effect")]
    public bool randomizeEffectEnabled = false;
    public float randomizeEffectFreq = 0.5f;

    /// <summary>
    /// The alpha timer drives the fade-in, the enable timer sets how long the text stays before the
    /// fade-out, the disable timer drives that fade-out, the activate timer paces how glyphs
    /// appear, and the random-effect timer triggers re-layouts.
    /// </summary>
    UnscaledTimer _alphaTimer = new UnscaledTimer();
    UnscaledTimer _enableTimer = new UnscaledTimer();
    UnscaledTimer _disableTimer = new UnscaledTimer();
    UnscaledTimer _activateTimer = new UnscaledTimer();
    UnscaledTimer _randEffectTimer = new UnscaledTimer();

    public SefiraBossBase baseScript;
    /// <summary>
    /// Placement bounds, as fractions of the half canvas size, that SetPosition and
    /// InitTextOnFinish draw positions from.
    /// </summary>
    SefiraBossUI.PositionRatio _ratio;

    /// <summary>
    /// While the enable timer is started, alpha runs from startAlpha to endAlpha (0.3 to 1 at half
    /// progress gives 0.65) and holds endAlpha once the alpha timer is no longer started;
    /// afterwards it is one minus the disable progress, so a quarter into the fade-out gives 0.75.
    /// </summary>
    private float CurrentAlpha
    {
        get
        {
            if (_enableTimer.started)
            {
                if (!_alphaTimer.started)
                {
                    return endAlpha;
                }
                return Mathf.Lerp(startAlpha, endAlpha, _alphaTimer.Rate);
            }
            else
            {
                return 1.0f - _disableTimer.Rate;
            }
        }
    }

    public float xRatioMin
    {
        get { return _ratio.xRatioMin; }
    }
    public float xRatioMax
    {
        get { return _ratio.xRatioMax; }
    }
    public float yRatioMin
    {
        get { return _ratio.yRatioMin; }
    }
    public float yRatioMax
    {
        get { return _ratio.yRatioMax; }
    }

    /// <summary>
    /// Counts only the glyph units, so spaces never count toward activation pacing.
    /// </summary>
    int MaxCharCount
    {
        get { return textList.Count; }
    }

    private int currentActivateIndex;

    [System.Serializable]
    public class TextUnit
    {
        public Text text;
        public Outline outline;
        /// <summary>
        /// True for the first glyph and for any glyph right after one or more spaces; it picks the
        /// big scale range and adds the word gap in SetList.
        /// </summary>
        public bool prevIsSpace;

        /// <summary>
        /// Changes only the alpha of the text and outline colours and keeps their RGB, so the
        /// colours the factory set on refText survive the fade.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            var lastColor = text.color;
            lastColor.a = alpha;
            text.color = lastColor;

            lastColor = outline.effectColor;
            lastColor.a = alpha;
            outline.effectColor = lastColor;
        }

        /// <summary>
        /// 함수값을 알아야 Collider 컴포넌트 구현이 용이해짐
        /// </summary>
        public float GetCosineWidth()
        {
            // Horizontal extent of the tilted, scaled glyph: a preferred width of 20 at scale 1.1
            // gives 22 with no tilt and 44 at 60 degrees; a negative tilt comes back from
            // eulerAngles as, for example, 350, which has the same cosine as -10.
            var width = text.preferredWidth;
            // This reads the tilt in degrees and passes it through the degree-to-radian factor.
            var rot = text.transform.localRotation.eulerAngles.z;
            var scaleFactor = text.transform.localScale.x;

            //rot = radian 변환 이후, b를 구함
            //a = width, c = width / cos(b) 구할 수 있으니까 *scaleFactor

            return width * scaleFactor / Mathf.Cos(0.017453292f * rot);
        }
    }

    /// <summary>
    /// Canvas the text is placed on, with its sizeDelta cached for the random placement in
    /// SetPosition.
    /// </summary>
    Canvas canvas;
    float canvasWidth;
    float canvasHeight;

    /// <summary>
    /// Uses the prefab's own colours and places the text on SefiraBossUI's main canvas; SetFont
    /// must run before InitText, because SetList needs spaceWidth.
    /// </summary>
    public static SefiraBossDescUI GenDesc(string text, float rate = 0.3f)
    {
        var source = Prefab.LoadPrefab(Src);
        var script = source.GetComponent<SefiraBossDescUI>();

        script._ratio = SefiraBossUI.Instance.GetRatio();
        script.text = text;
        script.randomizeEffectFreq = rate;
        script.SetFont();
        script.transform.SetParent(SefiraBossUI.Instance.canvas.transform);
        script.InitCanvas(SefiraBossUI.Instance.canvas);
        script.InitText();
        return script;
    }

    public static SefiraBossDescUI GenDesc(string text, Color textColor, Color outlineColor, float rate = 0.3f)
    {
        var source = Prefab.LoadPrefab(Src);
        var script = source.GetComponent<SefiraBossDescUI>();

        script._ratio = SefiraBossUI.Instance.GetRatio();
        script.text = text;
        script.randomizeEffectFreq = rate;
        // Colours go onto refText before InitText clones it, so every glyph copies them.
        script.refText.color = textColor;
        script.refText.GetComponent<Outline>().effectColor = outlineColor;
        script.SetFont();
        script.transform.SetParent(SefiraBossUI.Instance.canvas.transform);
        script.InitCanvas(SefiraBossUI.Instance.canvas);
        script.InitText();
        return script;
    }

    public static SefiraBossDescUI GenDesc(string text, Color textColor, Color outlineColor, Canvas canvas, 
        float rate = 0.1f)
    {
        var source = Prefab.LoadPrefab(Src);
        var script = source.GetComponent<SefiraBossDescUI>();

        script._ratio = SefiraBossUI.Instance.GetRatio();
        script.text = text;
        script.randomizeEffectFreq = rate;
        script.refText.color = textColor;
        script.refText.GetComponent<Outline>().effectColor = outlineColor;
        script.SetFont();
        // Same as the coloured overload but parents to a canvas chosen by the caller, with a lower
        // default re-layout interval.
        script.transform.SetParent(canvas.transform);
        script.InitCanvas(canvas);
        script.InitText();
        return script;
    }

    public static SefiraBossDescUI GenFinishDesc(string text, Color textColor, Color outlineColor, float rate = 0.1f)
    {
        var source = Prefab.LoadPrefab(Src);
        var script = source.GetComponent<SefiraBossDescUI>();

        //special
        script._ratio = SefiraBossUI.DefaultRatio;

        script.text = text;
        script.randomizeEffectFreq = rate;
        script.refText.color = textColor;
        script.refText.GetComponent<Outline>().effectColor = outlineColor;
        script.SetFont();
        script.transform.SetParent(SefiraBossUI.Instance.finishCanvas.transform);
        script.InitCanvas(SefiraBossUI.Instance.finishCanvas);
        // InitCanvas resets the scale to one, so the 0.6 shrink below has to come after it.
        script.InitTextOnFinish();

        script.transform.localScale = Vector3.one * 0.6f;

        return script;
    }

    /// <summary>
    /// Loads the font for fontType from the current language, applies it and fontSize to refText,
    /// and measures the space width with them.
    /// </summary>
    public void SetFont()
    {
        if (!refText.gameObject.activeInHierarchy)
        {
            refText.gameObject.SetActive(true);
        }

        _font = GlobalGameManager.currentLanguageFont.GetFont(fontType).font;
        refText.font = _font;
        refText.fontSize = fontSize;

        //Test Width
        refText.text = "a";
        var singleWidth = refText.preferredWidth;
        refText.text = "a a";
        var doubleWidth = refText.preferredWidth;

        // For example, if "a" measures 10 and "a a" measures 25, the space is 25 - 2 * 10 = 5.
        spaceWidth = doubleWidth - singleWidth * 2.0f;

        // The template stays inactive, so only its clones are shown.
        refText.gameObject.SetActive(false);
    }

    // Use this for initialization
    public void Start()
    {
    }

    /// <summary>
    /// Word-initial glyphs draw from the big range and all others from the small range.
    /// </summary>
    private float GetRandomScaleFactor(bool prevIsSpace)
    {
        if (prevIsSpace)
        {
            return Random.Range(big_min, big_max);
        }

        return Random.Range(small_min, small_max);
    }

    private Quaternion GetRandomRootRotation()
    {
        return Quaternion.Euler(0f, 0f, Random.Range(root_rot_min, root_rot_max));
    }

    private Quaternion GetRandomRotation()
    {
        return Quaternion.Euler(0f, 0f, Random.Range(rot_min, rot_max));
    }

    public void InitTextOnFinish()
    {
        // Same glyph setup as InitText, but it places the text inside the finish ratio bounds with
        // y from zero to yRatioMax and ends with the root rotation set to zero.
        if (canvas == null)
        {
            InitCanvas();
        }

        if (canvas != null)
        {
            var x = canvasWidth * Random.Range(xRatioMin, xRatioMin / 2f) / 2.0f;
            var y = canvasHeight * Random.Range(0f, yRatioMax) / 2.0f;

            transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }

        // Destroys glyphs from any earlier init, so calling init again rebuilds the row instead of
        // adding to it.
        for (int i = 0, size = textList.Count; i < size; i++)
        {
            Destroy(textList[i].text.gameObject);
        }

        textList.Clear();

        var prevIsSpace = true;
        foreach (var c in text)
        {
            if (c == ' ')
            {
                prevIsSpace = true;
                continue;
            }
            var go = GameObject.Instantiate(refText.gameObject);
            go.name = string.Format("Text :{0}", c);
            go.SetActive(true);

            var text = go.GetComponent<Text>();
            var outline = go.GetComponent<Outline>();

            var unit = new TextUnit()
            {
                text = text,
                outline = outline,
                prevIsSpace = prevIsSpace,
            };

            prevIsSpace = false;
            text.text = c.ToString();
            go.transform.SetParent(this.transform);
            textList.Add(unit);
            go.SetActive(false);
        }

        _alphaTimer.StartTimer(alphaTransitionTime);

        _enableTimer.StartTimer(enableTime);
        // With enableTime 5 this lasts between about 3.33 and 3.75 seconds, so every glyph is
        // shown well before the fade-out starts.
        _activateTimer.StartTimer(enableTime - Random.Range(enableTime / 4f, enableTime / 3f));
        currentActivateIndex = 0;

        SetList();

        if (randomizeEffectEnabled)
        {
            _randEffectTimer.StartTimer(randomizeEffectFreq);
        }

        //resetting down-rotation
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Applies a random tilt to the whole row, places it if a canvas is known, rebuilds one hidden
    /// glyph per non-space character and starts the fade-in, lifetime and activation timers.
    /// </summary>
    public void InitText()
    {
        transform.localRotation = GetRandomRootRotation();

        if (canvas == null)
        {
            InitCanvas();
        }

        if (canvas != null)
        {
            SetPosition();
        }

        for (int i = 0, size = textList.Count; i < size; i++)
        {
            Destroy(textList[i].text.gameObject);
        }

        textList.Clear();

        var prevIsSpace = true;
        foreach (var c in text)
        {
            // Spaces create no object; two spaces in a row give the same single gap as one.
            if (c == ' ')
            {
                prevIsSpace = true;
                continue;
            }
            var go = GameObject.Instantiate(refText.gameObject);
            go.name = string.Format("Text :{0}", c);
            go.SetActive(true);

            var text = go.GetComponent<Text>();
            var outline = go.GetComponent<Outline>();

            var unit = new TextUnit()
            {
                text = text,
                outline = outline,
                prevIsSpace = prevIsSpace,
            };

            prevIsSpace = false;
            text.text = c.ToString();
            go.transform.SetParent(this.transform);
            textList.Add(unit);
            // Clones start hidden; Update reveals them in order as the activate timer runs.
            go.SetActive(false);
        }

        _alphaTimer.StartTimer(alphaTransitionTime);

        _enableTimer.StartTimer(enableTime);
        _activateTimer.StartTimer(enableTime - Random.Range(enableTime / 4f, enableTime / 3f));
        currentActivateIndex = 0;

        SetList();

        if (randomizeEffectEnabled)
        {
            _randEffectTimer.StartTimer(randomizeEffectFreq);
        }
    }

    /// <summary>
    /// Caps the activation span at half the current enable time, so with enableTime 5 any request
    /// above 2.5 becomes 2.5; InitText restarts this timer, so call this afterwards.
    /// </summary>
    public void SetActivateTime(float time)
    {
        //Critical error
        if (time >= _enableTimer.maxTime / 2f)
        {
            time = _enableTimer.maxTime / 2f;
        }
        _activateTimer.StartTimer(time);
    }

    /// <summary>
    /// Restarts only the lifetime timer; InitText overwrites it, so call this afterwards.
    /// </summary>
    public void SetEnableTime(float time)
    {
        _enableTimer.StartTimer(time);
    }

    /// <summary>
    /// Walks up at most ten ancestors looking for a Canvas; if none is found, the cached canvas and
    /// sizes stay as they were.
    /// </summary>
    public void InitCanvas()
    {
        //GetCanvas
        Canvas canvas = null;
        Transform temp = transform.parent;
        int count = 0;
        while (canvas == null && temp != null)
        {
            canvas = temp.GetComponent<Canvas>();
            temp = temp.parent;
            count++;
            if (count >= 10)
            {
                break;
            }
        }

        if (canvas == null) { return; }

        this.canvas = canvas;
        this.canvasWidth = canvas.GetComponent<RectTransform>().sizeDelta.x;
        this.canvasHeight = canvas.GetComponent<RectTransform>().sizeDelta.y;
    }

    public void InitCanvas(Canvas canvas)
    {
        this.canvas = canvas;
        this.canvasWidth = canvas.GetComponent<RectTransform>().sizeDelta.x;
        this.canvasHeight = canvas.GetComponent<RectTransform>().sizeDelta.y;

        // Resets the scale that reparenting may have changed.
        this.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Picks a random anchored position; for example, a 1920-wide canvas and a ratio of 0.5 give x
    /// = 1920 * 0.5 / 2 = 480.
    /// </summary>
    public void SetPosition()
    {

        var x = canvasWidth * Random.Range(xRatioMin, xRatioMax) / 2.0f;
        var y = canvasHeight * Random.Range(yRatioMin, yRatioMax) / 2.0f;

        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Lays the glyphs out left to right with fresh random scale and tilt, placing each centre half
    /// its width past the previous glyph plus spacing. With spaceWidth 5, spacing 3,
    /// additionalSpaceWidth 10 and widths 20 then 30, the first centre sits at 18 because the first
    /// glyph always counts as after a space, and the second sits at 18 + 10 + 3 + 15 = 46.
    /// </summary>
    public void SetList()
    {
        float curWidth = 0f;
        bool isSpace = true;

        for (int i = 0, size = textList.Count; i < size; i++)
        {
            var unit = textList[i];
            // A glyph that followed a space draws its scale from the big range, others from the
            // small range.
            float random = GetRandomScaleFactor(unit.prevIsSpace);

            unit.text.transform.localScale = new Vector3(random, random, 1);

            //Rotation
            Quaternion randomRotation = GetRandomRotation();

            unit.text.transform.localRotation = randomRotation;
            float radian = randomRotation.eulerAngles.z;

            var width = unit.GetCosineWidth();

            if (i != 0)
            {
                curWidth += (width / 2);
            }

            if (unit.prevIsSpace)
            {
                curWidth += (spaceWidth + spacing + additionalSpaceWidth);
            }

            unit.text.rectTransform.anchoredPosition = new Vector2(curWidth, 0);
            curWidth += (width / 2) + (spacing);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Re-randomizes the layout each time the random-effect interval elapses, only if
        // randomizeEffectEnabled was set when the text was initialised.
        if (_randEffectTimer.started && _randEffectTimer.RunTimer())
        {
            _randEffectTimer.StartTimer(randomizeEffectFreq);
            SetList();
        }

        if (_alphaTimer.started)
        {
            SetAlpha();

            if (_alphaTimer.RunTimer())
            {
                //do nothing
            }
        }

        if (_activateTimer.started)
        {
            // Reveals at most one glyph per frame while the index is at or below the progress
            // share; with ten glyphs at progress 0.35 the limit is 3, so glyphs 0 to 3 appear over
            // four frames.
            if (currentActivateIndex <= (int)(_activateTimer.Rate * MaxCharCount) && currentActivateIndex < MaxCharCount)
            {
                textList[currentActivateIndex++].text.gameObject.SetActive(true);
            }

            // When the activate timer reports done, all glyphs are shown, so any the one-per-frame
            // pacing missed still appear.
            if (_activateTimer.RunTimer())
            {
                foreach (var o in textList)
                {
                    o.text.gameObject.SetActive(true);
                }
            }
        }

        // When the lifetime runs out, the fade-out starts; CurrentAlpha then switches to the
        // disable branch.
        if (_enableTimer.started && _enableTimer.RunTimer())
        {
            _disableTimer.StartTimer(disableTime);
        }

        if (_disableTimer.started)
        {
            SetAlpha();
            if (_disableTimer.RunTimer())
            {
                _randEffectTimer.StopTimer();
                // The owning boss script is told before the object is destroyed, so it can drop
                // its reference.
                if (baseScript != null) { baseScript.OnRemoveDesc(this); }
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Applies the alpha to every glyph, hidden ones included, so each glyph appears at the current
    /// fade level.
    /// </summary>
    private void SetAlpha()
    {
        foreach (var o in textList)
        {
            o.SetAlpha(CurrentAlpha);
        }
    }

    /// <summary>
    /// Glyph units in display order; it is rebuilt by each init and read by SetList, SetAlpha and
    /// the activation pacing.
    /// </summary>
    List<TextUnit> textList = new List<TextUnit>();

    public void GetBattleDesc(int id)
    {
        var tmpName = string.Empty;
    }
}
