/*
 * The view of a worker (AgentUnit, OfficerUnit), made from its prefab: the root (this object)
 * holds the UnitAnimatorController, the click area and the shadow; animRoot, turned to the way
 * the worker faces, holds the puppet (Animator, skeleton, AgentSpriteChanger,
 * AnimatorEventHandler, WorkerSpriteSetter, WorkerAnimatorChanger); uiRoot holds the status
 * effect icons and the speech bubble. Build binds it to its worker and dresses the puppet in the
 * worker's look; the object is inactive while Build runs, so that the parts wake up together once
 * it is switched on.
 *
 * Each frame the view stands where the model stands (unless blockMoving: a creature holds the
 * body) and faces its way (unless blockRotation), and follows what the model keeps for it: the
 * walk, panicAnim, animatorName, and once it is dead, its death (the special dead scene, or the
 * dead motion of its DeadType).
 */
using CommandWindow;
using UnityEngine;
using UnityEngine.EventSystems;
using WorkerSprite;

public class WorkerUnit : MonoBehaviour, IMouseOnSelectListener, IPointerClickHandler
{
    /// <summary>
    /// The z a view takes on a door edge, behind everything.
    /// </summary>
    private const float hiddenZ = 100000f;
    private const float recoilTime = 0.2f;
    private const float recoilDistance = 0.05f;

    public WorkerModel workerModel;

    public Transform animRoot;
    public UnitAnimatorController animController;
    public WorkerAnimatorChanger animChanger;
    public AnimatorEventHandler animEventHandler;
    public WorkerSpriteSetter spriteSetter;

    public GameObject uiRoot;
    public BufStateUI bufUI;
    public UnitSpeech showSpeech;
    public SpriteRenderer shadow;
    public BoxCollider2D clickArea;

    public bool blockMoving;
    public bool blockRotation;
    public float zValue;

    private string _shownAnimator = string.Empty;
    private bool _shownPanic;
    private bool _deadShown;
    private float _recoilRemain;
    private int _recoilLevel = 1;

    /// <summary>
    /// Binds the view to model and dresses the puppet in the worker's look.
    /// </summary>
    protected void Build(WorkerModel model)
    {
        workerModel = model;
        model.workerAnimator = animChanger.GetComponent<Animator>();
        spriteSetter.Init(model);
        spriteSetter.UpdateBasicSpriteSet();
        spriteSetter.Reskin();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UnitMouseEventManager.instance.OnClickTarget(GetComponent<UnitMouseEventTarget>());
    }

    public bool IsSelectable()
    {
        return workerModel != null && !workerModel.IsDead();
    }

    /// <summary>
    /// A worker out of the player's hands is clicked to be suppressed, unless its controller takes
    /// the click: one that prefers the touch, or one with a click of its own (a wake, or the
    /// suppression opened itself).
    /// </summary>
    public void OnSelect()
    {
        if (!workerModel.IsCrazy())
        {
            return;
        }
        UncontrollableAction action = workerModel.unconAction;
        if (action != null && (action.IsPreferredTouch() || action.GetType().GetMethod("OnClick").DeclaringType != typeof(UncontrollableAction)))
        {
            action.OnClick();
            return;
        }
        CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, workerModel);
    }

    public void OnUnselect()
    {
    }

    protected virtual void Update()
    {
        if (workerModel == null)
        {
            return;
        }
        if (!blockMoving)
        {
            UpdateViewPosition();
        }
        if (!blockRotation)
        {
            UpdateDirection();
        }
        UpdateAnimator();
        UpdateRecoil();
    }

    private void UpdateViewPosition()
    {
        MovableObjectNode node = workerModel.GetMovableNode();
        transform.localScale = new Vector3(node.currentScale, node.currentScale, transform.localScale.z);
        Vector3 position = workerModel.GetCurrentViewPosition();
        MapEdge edge = node.GetCurrentEdge();
        position.z = edge != null && edge.type == "door" ? hiddenZ : zValue;
        transform.localPosition = position;
    }

    /// <summary>
    /// Facing right is a negative x scale of animRoot; only the sign is changed.
    /// </summary>
    private void UpdateDirection()
    {
        Vector3 scale = animRoot.localScale;
        bool right = workerModel.GetMovableNode().GetDirection() == UnitDirection.RIGHT;
        if (right == scale.x > 0f)
        {
            scale.x = -scale.x;
            animRoot.localScale = scale;
        }
    }

    private void UpdateAnimator()
    {
        if (workerModel.IsDead())
        {
            if (!_deadShown)
            {
                ShowDeath();
            }
            return;
        }
        animController.SetMove(workerModel.GetMovableNode().IsMoving());
        if (workerModel.panicAnim != _shownPanic)
        {
            SetPanic(workerModel.panicAnim);
        }
        if (workerModel.animatorName != _shownAnimator)
        {
            _shownAnimator = workerModel.animatorName;
            animChanger.ChangeAnimator(_shownAnimator, false);
        }
    }

    private void ShowDeath()
    {
        _deadShown = true;
        if (workerModel.specialDeadScene)
        {
            if (_shownAnimator != workerModel.specialDeadSceneName)
            {
                _shownAnimator = workerModel.specialDeadSceneName;
                animChanger.ChangeAnimator(_shownAnimator, false);
            }
            if (!workerModel.specialDeadSceneMotion)
            {
                animChanger.animator.speed = 0f;
            }
        }
        else
        {
            animController.SetDeadType(workerModel.DeadType);
            animController.OnDie();
        }
        DisableUI();
    }

    private void UpdateRecoil()
    {
        if (_recoilRemain <= 0f)
        {
            return;
        }
        _recoilRemain -= Time.deltaTime;
        Vector3 offset = Vector3.zero;
        if (_recoilRemain > 0f)
        {
            offset = Random.insideUnitCircle * recoilDistance * _recoilLevel;
        }
        animChanger.transform.localPosition = offset;
    }

    /// <summary>
    /// Shakes the worker's body for a moment; level makes the shake wider.
    /// </summary>
    public void CharRecoilInput(int level = 1)
    {
        _recoilLevel = Mathf.Max(1, level);
        _recoilRemain = recoilTime;
    }

    public virtual void SetPanic(bool panic)
    {
        _shownPanic = panic;
        animController.SetPanic(panic);
    }

    /// <summary>
    /// The death the worker will show: kept on the model too, which the view follows when it dies.
    /// </summary>
    public void SetDeadType(DeadType type)
    {
        workerModel.SetDeadType(type);
        animController.SetDeadType(type);
    }

    public BufStateUI.BufData AddUnitBuf(UnitBuf buf, Sprite sprite)
    {
        return bufUI.AddBuf(buf, sprite);
    }

    public BufStateUI.BufData AddUnitBuf(UnitBuf buf, BufRenderer renderer, bool shouldCopy = false)
    {
        return bufUI.AddBuf(buf, renderer, shouldCopy);
    }

    public void RemoveUnitBuf(UnitBuf buf)
    {
        bufUI.RemoveBuf(buf.type);
    }

    /// <summary>
    /// Makes the effect prefab src and hangs it on parent.
    /// </summary>
    public GameObject MakeEffectAttach(string src, Transform parent)
    {
        GameObject effect = Prefab.LoadPrefab(src);
        if (effect != null)
        {
            effect.transform.SetParent(parent, false);
            effect.transform.localPosition = Vector3.zero;
        }
        return effect;
    }

    public virtual void DisableUI()
    {
        uiRoot.SetActive(false);
    }

    /// <summary>
    /// Hangs a UI object on the worker, outside uiRoot, so it shows even when DisableUI hid the rest.
    /// </summary>
    public void AttachUI(GameObject ui)
    {
        ui.transform.SetParent(transform, false);
    }

    public void SetClickArea(bool enabled)
    {
        clickArea.enabled = enabled;
    }

    public Transform GetHairTransform()
    {
        return spriteSetter.FrontHairRenderer.transform;
    }

    public void DisableShadow()
    {
        if (shadow != null)
        {
            shadow.enabled = false;
        }
    }

    public void RemoveShadow()
    {
        if (shadow != null)
        {
            Destroy(shadow.gameObject);
            shadow = null;
        }
    }
}
