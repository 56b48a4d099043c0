/*
 * The view of a rabbit (RabbitModel), made from its prefab: the animated object with its
 * RabbitAnimatorController, the name label (ui) and the speech bubble (speech), which takes the
 * label's place while it shows. SetModel binds it. Each frame the view stands where
 * the rabbit stands at its own z (SetDefaultZValue), faces its way, walks while the rabbit moves,
 * and shows its death once.
 */
using UnityEngine;

public class RabbitUnit : MonoBehaviour
{
    public RabbitModel model;
    public RabbitAnimatorController animator;
    public RabbitUnitUI ui = new RabbitUnitUI();
    public Rabbit.RabbitSpeech speech = new Rabbit.RabbitSpeech();

    private float _zValue;
    private bool _deadShown;

    public void SetModel(RabbitModel model)
    {
        this.model = model;
        speech.Init(this);
        ui.activateUI(model);
    }

    public void SetDefaultZValue(float z)
    {
        _zValue = z;
    }

    void Update()
    {
        if (model == null)
        {
            return;
        }
        speech.Execute();
        if (speech.rootActiveControl.activeSelf && ui.Name.gameObject.activeSelf)
        {
            ui.Name.gameObject.SetActive(false);
        }
        if (model.IsDead())
        {
            if (!_deadShown)
            {
                OnDie();
            }
            return;
        }
        Vector3 position = model.GetCurrentViewPosition();
        position.z = _zValue;
        transform.localPosition = position;
        Vector3 scale = transform.localScale;
        bool right = model.GetMovableNode().GetDirection() == UnitDirection.RIGHT;
        if (right == scale.x > 0f)
        {
            scale.x = -scale.x;
            transform.localScale = scale;
        }
        animator.SetMove(model.GetMovableNode().IsMoving());
    }

    /// <summary>
    /// Shows the rabbit falling to its wounds.
    /// </summary>
    public void OnDie()
    {
        _deadShown = true;
        animator.Dead();
        ui.DeactivateAllUI();
    }

    /// <summary>
    /// Shows the rabbit falling to a broken mind.
    /// </summary>
    public void OnDieByMental()
    {
        _deadShown = true;
        animator.DeadByMental();
        ui.DeactivateAllUI();
    }

    /// <summary>
    /// The speech bubble has closed; the name label under it shows again.
    /// </summary>
    public void OnSpeechEnd()
    {
        if (ui.Activated)
        {
            ui.Name.gameObject.SetActive(true);
        }
    }
}
