/*
 * Keeps a standing item's scene object in step with its model. Init links the model, animation
 * script and this unit and marks it initiated; until then the update callbacks do nothing. Each
 * fixed step then copies the node's scale and position and recomputes facing. Each late update
 * mirrors the animation target to that facing. Clicking a working item may open a suppress command
 * window.
 */
using UnityEngine;

public class StandingItemUnit : MonoBehaviour
{
    public StandingItemModel model;
    public GameObject rootGameObject; //to attach sound
    public GameObject animTarget;
    public Animator animTargetAnim;
    public Canvas canvas;
    public StandingItemAnim anim;

    protected Vector3 oldScale;
    protected Vector3 viewPosition;
    protected bool initiated = false;
    protected Vector3 directionScaleFactor = new Vector3(1, 1, 1);
    protected Vector3 scaleFactor = new Vector3(1, 1, 1);
    protected bool visible = true;

    /// <summary>
    /// If any step throws a NullReferenceException, src is logged and null is returned; a prefab
    /// without this component also yields null from GetComponent.
    /// </summary>
    public static StandingItemUnit LoadnInit(string src)
    {
        try
        {
            GameObject obj = Prefab.LoadPrefab(src);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            return obj.GetComponent<StandingItemUnit>();
        }
        catch (System.NullReferenceException)
        {
            Debug.Log(src);
            return null;
        }
    }
  
    /// <summary>
    /// Must run before the unit does any work; the model passed in is linked both ways, so the
    /// model can reach this unit and this unit can reach the model.
    /// </summary>
    public void Init(StandingItemModel model)
    {
        canvas.worldCamera = Camera.main;
        model.SetUnit(this);
        anim.SetScript(model.script);
        anim.SetUnit(this);
        initiated = true;
        this.model = model;
    }

    /// <summary>
    /// Skipped before Init so that enabling a freshly loaded prefab never reads a null model.
    /// </summary>
    void OnEnable()
    {
        if (!initiated)
            return;
        UpdateViewPosition();
        UpdateDirection();
    }

    /// <summary>
    /// When blockScaling is set, x and y stay at 1; z is always kept as it was.
    /// </summary>
    protected virtual void UpdateViewPosition()
    {
        //check block position/block scaling
        if (!model.blockScaling)
        {
            transform.localScale = new Vector3(model.GetMovableNode().currentScale, model.GetMovableNode().currentScale, transform.localScale.z);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, transform.localScale.z);
        }

        if (!model.blockPosition)
        {
            MapEdge nowEdge = model.GetMovableNode().GetCurrentEdge();
            // On a door edge the item is hidden by pushing z to 100000. The position is captured
            // only once on entering, because visible goes false, so the item stays frozen there
            // until it leaves the door.
            if (nowEdge != null && nowEdge.type == "door")
            {
                if (visible)
                {
                    visible = false;
                    Vector3 tempPosition = model.GetCurrentViewPosition();
                    tempPosition.z = 100000;
                    viewPosition = tempPosition;
                }
            }
            else
            {
                if (!visible)
                {
                    visible = true;
                }
                viewPosition = model.GetCurrentViewPosition();
            }

            // Selects world space or parent-relative placement for the same view position.
            if (model.useGlobalPosition)
            {
                transform.position = viewPosition;
            }
            else
            {
                transform.localPosition = viewPosition;
            }
        }
    }

    /// <summary>
    /// Changes only the sign of directionScaleFactor.x: positive for RIGHT, negative for any other
    /// direction; for example, 1 becomes -1 when facing left. The transform itself is changed in
    /// UpdateScale.
    /// </summary>
    protected virtual void UpdateDirection()
    {
        MovableObjectNode node = model.GetMovableNode();
        UnitDirection nodeDirection = node.GetDirection();

        Vector3 direction = directionScaleFactor;

        if (nodeDirection == UnitDirection.RIGHT)
        {
            if (direction.x < 0)
                direction.x = -direction.x;
        }
        else
        {
            if (direction.x > 0)
                direction.x = -direction.x;
        }

        directionScaleFactor = direction;
    }

    /// <summary>
    /// Flips animTarget's x scale so its sign matches directionScaleFactor.x and keeps its size;
    /// for example, 0.8 with a factor of -1 becomes -0.8. An x scale of zero is left alone.
    /// </summary>
    protected virtual void UpdateScale()
    {
        if (animTarget != null)
        {
            Vector3 directionScale = animTarget.transform.localScale;

            if (directionScale.x < 0)
            {
                if (directionScaleFactor.x > 0)
                    directionScale.x = -directionScale.x;
            }
            if (directionScale.x > 0)
            {
                if (directionScaleFactor.x < 0)
                    directionScale.x = -directionScale.x;
            }

            animTarget.transform.localScale = directionScale;
        }
    }

    /// <summary>
    /// Order matters: position and facing are refreshed first, then the model runs its own
    /// fixed-step logic.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (!initiated)
            return;

        UpdateViewPosition();
        UpdateDirection();
        model.OnFixedUpdate();
    }

    /// <summary>
    /// Unity runs LateUpdate after animation evaluation, so the facing flip is applied on top of
    /// any scale the Animator wrote.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (!initiated)
            return;

        UpdateScale();
    }

    /// <summary>
    /// Only stored and returned; nothing in this class applies it to the transform.
    /// </summary>
    public void SetScaleFactor(float x, float y, float z)
    {
        scaleFactor = new Vector3(x, y, z);
    }

    public Vector3 GetScaleFactor()
    {
        return scaleFactor;
    }

    public SoundEffectPlayer AttachSound(string src)
    {
        SoundEffectPlayer player = null;
        // The sound is parented under rootGameObject so it follows the item.
        player = SoundEffectPlayer.Play(src, rootGameObject.transform);
        return player;
    }

    /// <summary>
    /// The boxed value must match the type exactly (bool, float or int), or the cast throws;
    /// Trigger ignores value, and any other type is ignored.
    /// </summary>
    public void SetAnimParam(string paramName, AnimatorControllerParameterType type, object value)
    {

        switch (type)
        {
            case AnimatorControllerParameterType.Bool:
                animTargetAnim.SetBool(paramName, (bool)value);
                break;
            case AnimatorControllerParameterType.Float:
                animTargetAnim.SetFloat(paramName, (float)value);
                break;
            case AnimatorControllerParameterType.Int:
                animTargetAnim.SetInteger(paramName, (int)value);
                break;
            case AnimatorControllerParameterType.Trigger:
                animTargetAnim.SetTrigger(paramName);
                break;
        }
    }

    public virtual void MannualDestroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// A suppress window opens only while the item is working (DEFAULT, not broken down) and the
    /// model accepts the attack attempt.
    /// </summary>
    public virtual void OnClick()
    {
        if (model.GetState() == StandingItemScriptBase.StandingItemState.DEFAULT)
        {
            if (model.OnTryAttack())
            {
                CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, model);
            }
        }

    }
}
