/*
 * Holds every timed effect and destroys each once its lifetime runs out, with separate lists for
 * effects timed by scaled and by unscaled frame time. The last EffectLayer to run Awake becomes
 * currentLayer, which EffectInvoker uses as parent and registry for new effects. Each Update adds
 * the frame's delta to every entry, moves expired entries to _deleted, removes them from their
 * list and then destroys their objects. It also creates and caches the advent clock UI on request.
 */
using System.Collections.Generic;
using UnityEngine;
using WhiteNightSpace;

public class EffectLayer : MonoBehaviour
{
    public class Management
    {
        public EffectInvoker effect;
        public float lifeTime;
        /// <summary>
        /// Seconds accumulated from Time.deltaTime or Time.unscaledDeltaTime, depending on which
        /// list holds the entry.
        /// </summary>
        public float elapsed;
    }

    [Header("DeadEffect Related")]
    public AnimationCurve ExecutionCurve;
    [Header("Kether")]
    public Transform KetherPivot;
    [System.NonSerialized]
    public AdventClockUI _adventUI;

    #region fields
    List<Management> _scaled = new List<Management>();
    List<Management> _unscaled = new List<Management>();
    List<Management> _deleted = new List<Management>();
    #endregion

    #region Properties
    public static EffectLayer currentLayer { get; private set; }

    private int _scaledCount { get { return _scaled.Count; } }
    private int _unscaledCount { get { return _unscaled.Count; } }
    #endregion

    #region LifeCycle
    void Awake()
    {
        currentLayer = this;
        // An advent UI referenced when the layer wakes is destroyed, so the next GenAdventUI call
        // creates a new one.
        if (_adventUI != null && _adventUI.gameObject != null)
        {
            Destroy(_adventUI.gameObject);
            _adventUI = null;
        }
        Init();
    }

    void Init()
    {
    }

    private void Process(float delta, float u_delta)
    {
        // Counts are taken before the loops, and entries are removed only after each loop, so
        // indices stay valid while scanning.
        int _tempScaled = _scaled.Count, _tempUnscaled = _unscaled.Count;
        int i;
        int _queueCount = 0;
        List<int> _emptyPos = new List<int>();
        //process scaled
        for (i = 0; i < _tempScaled; i++)
        {
            Management _temp = _scaled[i];
            _temp.elapsed += delta;
            // Only exactly -1 counts as infinite; any other negative lifetime expires on the first
            // frame, since elapsed never falls below it.
            if (_temp.lifeTime != -1f && _temp.elapsed >= _temp.lifeTime)
            {
                _deleted.Add(_temp);
                _emptyPos.Add(i);
            }
        }
        if (_emptyPos.Count > 0)
        {
            _queueCount = _emptyPos.Count;
            // Indices are removed from highest to lowest so earlier positions do not shift; with
            // expired entries at 1 and 3, index 3 goes first, then 1.
            for (i = _queueCount - 1; i >= 0; i--)
                _scaled.RemoveAt(_emptyPos[i]);
            _emptyPos.Clear();
        }
        //process unscaled
        for (i = 0; i < _tempUnscaled; i++)
        {
            Management _temp = _unscaled[i];
            _temp.elapsed += u_delta;
            if (_temp.lifeTime != -1f && _temp.elapsed >= _temp.lifeTime)
            {
                _deleted.Add(_temp);
                _emptyPos.Add(i);
            }
        }
        if (_emptyPos.Count > 0)
        {
            _queueCount = _emptyPos.Count;
            for (i = _queueCount - 1; i >= 0; i--)
                _unscaled.RemoveAt(_emptyPos[i]);
            _emptyPos.Clear();
        }
        Delete();
    }

    private void Delete()
    {
        if (_deleted.Count == 0) return;

        // Entries whose effect was already destroyed elsewhere are skipped, since the list keeps
        // the reference.
        foreach (Management it in _deleted)
            if (it.effect != null)
                Destroy(it.effect.gameObject);

        _deleted.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        // Skips the work entirely when no effect is registered.
        if (_unscaledCount == 0 && _scaledCount == 0) return;

        float _delta = Time.deltaTime;
        float _unscaledDelta = Time.unscaledDeltaTime;

        Process(_delta, _unscaledDelta);
    }
    #endregion

    /// <summary>
    /// A lifetime of -1 is described as infinite by EffectInvoker and is never expired by
    /// Process.
    /// </summary>
    public void Apply(EffectInvoker script, EffectLifetimeType type, float lifeTime)
    {
        Management management = new Management() { effect = script, lifeTime = lifeTime, elapsed = 0f };
        if (type == EffectLifetimeType.Scaled)
            _scaled.Add(management);
        else
            _unscaled.Add(management);
    }

    public AdventClockUI GenAdventUI()
    {
        // Loads the UI prefab once and returns the cached component afterwards; Unity's null
        // comparison treats a destroyed component as null, so a destroyed UI is recreated here.
        if (_adventUI == null)
        {
            GameObject prefab = Prefab.LoadPrefab("UIComponent/AdventClockUI");
            AdventClockUI result = prefab.GetComponent<AdventClockUI>();
            _adventUI = result;
            return result;
        }
        return _adventUI;
    }
}
