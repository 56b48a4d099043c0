/*
 * The view of a creature, made from its prefab: a canvas over the creature holding the area the
 * camera senses, a debug text, the speech bubble and the escape UI. Init binds it to its creature
 * and puts on it the creature's animated object (the prefab Unit/CreatureAnimator/<name>) with its
 * animation script animTarget; the canvas takes the scene's camera. The object is inactive while
 * Init runs, so that the parts wake up together once it is switched on.
 *
 * Each frame the view stands where the creature stands and faces its way; while the creature is
 * out of its room, its escape UI shows the hp and casting sliders its script fills. Sounds are played by
 * the keys of the creature's sound table. The view is the creature's pointer target: a click on
 * the creature while it can be attacked opens the suppression window.
 */
using CommandWindow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreatureUnit : MonoBehaviour, IMouseOnSelectListener, IPointerClickHandler
{
    public const string animPrefabSrc = "Unit/CreatureAnimator/";

    public CreatureModel model;
    public CreatureAnimScript animTarget;
    public IsolateRoom room;

    public Canvas currentCreatureCanvas;
    public RectTransform cameraSensingArea;
    public Text debugText;
    public UnitSpeech speech;
    public GameObject escapeUI;
    public Slider hpSlider;
    public Slider castingSlider;

    public float zValue;

    /// <summary>
    /// animName: the animated object's prefab under animPrefabSrc; a name holding '/' is the
    /// whole prefab path (a child's own prefab).
    /// </summary>
    public void Init(CreatureModel model, string animName)
    {
        this.model = model;
        if (animTarget == null)
        {
            string src = animName.Contains("/") ? animName : animPrefabSrc + animName;
            GameObject anim = Prefab.LoadPrefab(src);
            anim.transform.SetParent(transform, false);
            anim.transform.localPosition = Vector3.zero;
            animTarget = anim.GetComponent<CreatureAnimScript>();
        }
        currentCreatureCanvas.worldCamera = Camera.main;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UnitMouseEventManager.instance.OnClickTarget(GetComponent<UnitMouseEventTarget>());
    }

    public bool IsSelectable()
    {
        return model != null && model.IsAttackTargetable();
    }

    public void OnSelect()
    {
        CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, model);
    }

    public void OnUnselect()
    {
    }

    protected virtual void Update()
    {
        if (model == null)
        {
            return;
        }
        UpdateViewPosition();
        UpdateDirection();
        UpdateEscapeUI();
    }

    private void UpdateEscapeUI()
    {
        if (escapeUI == null)
        {
            return;
        }
        bool shown = model.IsEscaped() && model.script.HasEscapeUI();
        escapeUI.SetActive(shown);
        if (shown)
        {
            hpSlider.gameObject.SetActive(model.script.SetHpSlider(hpSlider));
            castingSlider.gameObject.SetActive(model.script.SetCastingSlider(castingSlider));
        }
    }

    private void UpdateViewPosition()
    {
        MovableObjectNode node = model.GetMovableNode();
        transform.localScale = new Vector3(node.currentScale, node.currentScale, transform.localScale.z);
        Vector3 position = model.GetCurrentViewPosition();
        position.z = zValue;
        transform.localPosition = position;
    }

    /// <summary>
    /// Facing right is a negative x scale of the animated object; only the sign is changed.
    /// </summary>
    private void UpdateDirection()
    {
        if (animTarget == null)
        {
            return;
        }
        Transform anim = animTarget.transform;
        Vector3 scale = anim.localScale;
        bool right = model.GetDirection() == UnitDirection.RIGHT;
        if (right == scale.x > 0f)
        {
            scale.x = -scale.x;
            anim.localScale = scale;
        }
    }

    /// <summary>
    /// Puts the view where the creature stands now, without waiting for the next frame.
    /// </summary>
    public void TempUpdateViewPos()
    {
        UpdateViewPosition();
    }

    public void ShowSpeech(string text, float time)
    {
        speech.Show(text, time);
    }

    private string GetSoundPath(string key)
    {
        string path;
        if (model.metaInfo.soundTable.TryGetValue(key, out path))
        {
            return path;
        }
        Debug.LogWarning("[Creature] no sound " + key + " for " + model.metaInfo.name);
        return null;
    }

    /// <summary>
    /// Plays the sound of key once where the creature stands.
    /// </summary>
    public SoundEffectPlayer PlaySound(string key)
    {
        return PlaySound(key, 1f);
    }

    public SoundEffectPlayer PlaySound(string key, float volume)
    {
        string path = GetSoundPath(key);
        return path == null ? null : SoundEffectPlayer.PlayOnce(path, transform.position, volume);
    }

    public SoundEffectPlayer PlaySound(string key, AudioRolloffMode mode)
    {
        SoundEffectPlayer player = PlaySound(key);
        if (player != null)
        {
            player.src.rolloffMode = mode;
        }
        return player;
    }

    /// <summary>
    /// Plays the sound of key on a loop, following the creature, until it is stopped.
    /// </summary>
    public SoundEffectPlayer PlaySoundLoop(string key)
    {
        return PlaySoundLoop(key, 1f);
    }

    public SoundEffectPlayer PlaySoundLoop(string key, float volume)
    {
        string path = GetSoundPath(key);
        return path == null ? null : SoundEffectPlayer.Play(path, transform, volume);
    }

    /// <summary>
    /// Plays the sound of key once, heard the same wherever the camera is.
    /// </summary>
    public SoundEffectPlayer PlaySoundMono(string key)
    {
        SoundEffectPlayer player = PlaySound(key);
        if (player != null)
        {
            player.src.spatialBlend = 0f;
        }
        return player;
    }

    void OnDestroy()
    {
        if (room != null)
        {
            Destroy(room.gameObject);
        }
    }

    /// <summary>
    /// The object that takes the clicks on this creature, when its prefab has one; a creature's
    /// look may size its collider.
    /// </summary>
    public UnitMouseEventTarget _unitMouseEventTarget;
}
