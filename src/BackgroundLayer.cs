/*
 * Registers itself as the shared CurrentLayer, which BackgroundPart reads to tell whether parallax
 * updates are on, and manages an optional frame instance. LoadKetherFrame builds the frame hidden,
 * EnableKetherFrame shows it, and the OnReleaseGameManager notice destroys it at stage end.
 */
using UnityEngine;
using KetherBoss;

public class BackgroundLayer : MonoBehaviour,IObserver
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened layer.
    /// </summary>
    public static BackgroundLayer CurrentLayer { get; private set; }

    public GameObject KetherFrame;
    [System.NonSerialized]  
    public GameObject _ketherFrame;

    public bool positionUpdateEnabled = true;

    private void Awake()
    {
        CurrentLayer = this;
        positionUpdateEnabled = true;//####Background Layer pos initialization code##//
    }

    public void InitializePosition()
    {
        CurrentLayer.transform.localPosition = Vector3.zero;
    }

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnReleaseGameManager, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnReleaseGameManager, this);
    }

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    // Load Kether Frame
    public void LoadKetherFrame()
    {
        // Unity's object test treats a missing or destroyed prefab as false.
        if (!KetherFrame)
        {
            return;
        }

        _ketherFrame = Instantiate(KetherFrame);
        // The frame is placed as a sibling of this layer with an identity local transform, then
        // hidden until EnableKetherFrame is called.
        _ketherFrame.transform.SetParent(transform.parent);
        _ketherFrame.transform.localPosition = Vector3.zero;
        _ketherFrame.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _ketherFrame.transform.localScale = Vector3.one;

        // The frame prefab must have a first child carrying a BackgroundPart.
        _ketherFrame.transform.GetChild(0).GetComponent<BackgroundPart>().ReadBase();

        _ketherFrame.SetActive(false);
    }

    public void DestroyKetherFrame()
    {
        if (_ketherFrame)
        {
            Destroy(_ketherFrame);
            _ketherFrame = null;
        }
    }

    public void KetherFrameEarthquake(bool state)
    {
        // Requires a loaded frame, because this throws when _ketherFrame is null. The earthquake
        // flag is set only when the component exists.
        KetherBlackFrame kbf = _ketherFrame.GetComponent<KetherBlackFrame>();
        if (kbf != null)
        {
            kbf.TurnOnEarthQuake = state;
        }
    }

    public void OnStageEnd()
    {
        DestroyKetherFrame();
    }

    public void OnNotice(string notice, params object[] param)
    {
        switch (notice)
        {
            case NoticeName.OnReleaseGameManager:
                OnStageEnd();
                break;
            default:
                return;
        }
    }

    public void EnableKetherFrame()
    {
        if (!KetherFrame)
        {
            return;
        }

        if (!_ketherFrame)
        {
            return;
        }
        _ketherFrame.SetActive(true);
    }
}
