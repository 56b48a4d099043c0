/*
 * A thrown sword projectile. After SetTarget, it slides its root object over 0.2 seconds to a
 * random offset. Once IsArrived is set, it matches the node scale and snaps to the target's view
 * position instead of using the base projectile movement.
 */
using UnityEngine;

public class KnightOfDespiarThrowedSword : ProjectileUnit
{
    public GameObject Unmasked;
    public GameObject Masked;
    public Transform positionPivot;
    public bool IsArrived = false;
    public UnitModel Target; 
    Timer timer = new Timer();
    Vector2 startPos;
    Vector2 destPos;

    public void SetTarget(UnitModel target)
    {
        Target = target;
        timer.StartTimer(0.2f);
        startPos = rootGameObject.transform.localPosition;
        // Offset x lies in [-0.1, 0.1] and y in [0, 1.2], scaled by the current node scale; at
        // scale 2 the height can reach 2.4.
        destPos = new Vector2(Random.Range(-0.1f, 0.1f), Random.Range(0, 1.2f)) * model.GetMovableNode().currentScale;
    }

    public override void UpdateViewPosition()
    {
        if (!IsArrived)
        {
            base.UpdateViewPosition();
            return;
        }
        transform.localScale = new Vector3(model.GetMovableNode().currentScale, model.GetMovableNode().currentScale, transform.localScale.z);

        if (Target != null)
        {
            var targetPos = Target.GetCurrentViewPosition();
            transform.position = targetPos;
        }
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (timer.started)
        {
            // Moves linearly from the start position toward the offset as the timer's Rate
            // advances.
            var tmp = Vector2.Lerp(startPos, destPos , timer.Rate);
            rootGameObject.transform.localPosition = tmp;
            if (timer.RunTimer())
            {
            }
        }

    }
}
