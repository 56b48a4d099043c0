/*
 * Keeps a projectile's visual in step with its ProjectileModel. FixedUpdate first moves and scales
 * the transform from the model's movable node, then updates the facing sign, then lets the model
 * advance; LateUpdate mirrors the loaded animation object to match that facing. A child visual is
 * loaded from a prefab by LoadnInit, and its Animator is then driven through SetAnimParam.
 * directionScaleFactor is the state shared between the physics-step and late-update halves.
 */
using UnityEngine;

public class ProjectileUnit : MonoBehaviour
{
    public ProjectileModel model;

    public GameObject rootGameObject;
    public GameObject animTarget;
    public Animator animTargetAnim;

    public float range = 0.5f;
    public float dupFreq = 1.0f;

    public bool isDuplicatable = false;

    protected Vector2 oldScale;
    protected Vector3 directionScaleFactor = new Vector3(1f, 1f, 1f);
    protected Vector3 scaleFactor = new Vector3(1f, 1f, 1f);
    protected Vector3 viewPosition;

    protected bool visible = true;

    /// <summary>
    /// Must run before UpdateScale or SetAnimParam can affect anything, since both act on
    /// animTarget and animTargetAnim.
    /// </summary>
    public void LoadnInit(string src)
    {
        GameObject newObject = Prefab.LoadPrefab(src);
        newObject.transform.SetParent(transform, false);
        newObject.transform.localPosition = Vector3.zero;
        newObject.transform.localRotation = Quaternion.identity;
        newObject.transform.localScale = Vector3.one;

        animTarget = newObject;
        animTargetAnim = animTarget.GetComponent<Animator>();
    }

    public void Init(ProjectileModel model)
    {
        this.model = model;
    }

    public virtual void UpdateViewPosition()
    {
        MapEdge currentEdge = model.GetMovableNode().GetCurrentEdge();

        // X and Y follow the node's currentScale, while Z keeps its existing value.
        transform.localScale = new Vector3(model.GetMovableNode().currentScale, model.GetMovableNode().currentScale, transform.localScale.z);

        // On a door edge, the position captured on entry is pushed to z = 100000 and held there
        // until the projectile leaves the door.
        if (currentEdge != null && currentEdge.type == "door")
        {
            // Runs only on the first fixed step on a door, so later steps do not refresh
            // viewPosition.
            if (visible)
            {
                visible = false;
                Vector3 pos = model.GetCurrentViewPosition();
                pos.z = 100000f;
                viewPosition = pos;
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

        transform.localPosition = viewPosition;
    }

    /// <summary>
    /// Only the sign of directionScaleFactor.x changes: it becomes positive for RIGHT and negative
    /// for every other direction. Its magnitude is kept.
    /// </summary>
    protected virtual void UpdateDirection()
    {
        MovableObjectNode node = model.GetMovableNode();
        UnitDirection direction = node.GetDirection();
        Vector3 temp = directionScaleFactor;
        if (direction == UnitDirection.RIGHT)
        {
            if (temp.x < 0)
            {
                temp.x = -temp.x;
            }
        }
        else
        {
            if (temp.x > 0)
            {
                temp.x = -temp.x;
            }
        }
        directionScaleFactor = temp;
    }

    /// <summary>
    /// Copies the sign of directionScaleFactor.x onto animTarget's local X scale and keeps that
    /// scale's magnitude. For example, a scale x of 2 with a negative factor becomes -2.
    /// </summary>
    protected virtual void UpdateScale()
    {
        if (animTarget != null)
        {
            Vector3 temp = animTarget.transform.localScale;
            if (temp.x < 0 && directionScaleFactor.x > 0)
            {
                temp.x = -temp.x;
            }
            if(temp.x > 0 && directionScaleFactor.x < 0)
            {
                temp.x = -temp.x;
            }
            animTarget.transform.localScale = temp;
        }
    }

    /// <summary>
    /// The view is updated before model.OnFixedUpdate, so each step draws the position the model
    /// had before advancing.
    /// </summary>
    public virtual void FixedUpdate()
    {
        UpdateViewPosition();
        UpdateDirection();

        model.OnFixedUpdate();
    }

    public virtual void LateUpdate()
    {
        UpdateScale();
    }

    public Vector3 GetScaleFactor()
    {
        return scaleFactor;
    }

    public void SetScaleFactor(float x, float y, float z)
    {
        scaleFactor = new Vector3(x, y, z);
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void MannualDestroy()
    {
        Destroy(gameObject);
    }

    public SoundEffectPlayer AttachSound(string src)
    {
        SoundEffectPlayer player = null;
        player = SoundEffectPlayer.Play(src, rootGameObject.transform);
        return player;
    }

    /// <summary>
    /// value must box the exact type that matches the parameter type, such as a float and not a
    /// double, or the unboxing cast throws. Trigger ignores value.
    /// </summary>
    public void SetAnimParam(string paramName, AnimatorControllerParameterType type, object value)
    {
        switch (type)
        {
            case AnimatorControllerParameterType.Bool:
                {
                    animTargetAnim.SetBool(paramName, (bool)value);
                    break;
                }
            case AnimatorControllerParameterType.Float:
                {
                    animTargetAnim.SetFloat(paramName, (float)value);
                    break;
                }
            case AnimatorControllerParameterType.Int:
                {
                    animTargetAnim.SetInteger(paramName, (int)value);
                    break;
                }
            case AnimatorControllerParameterType.Trigger:
                {
                    animTargetAnim.SetTrigger(paramName);
                    break;
                }
        }
    }
}
