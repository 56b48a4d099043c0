/*
 * A one-second moving hitbox. Init places it at start, activates the object and starts the timer;
 * FixedUpdate then slides it linearly to end and snaps it there when the timer finishes. Until
 * then, each agent, officer, child creature or creature unit that enters takes MimicriMoveDamage
 * from Geburah, except Geburah itself and untargetable units. After the sweep, entries deal no
 * damage.
 */
using UnityEngine;

public class GeburahTeleport : MonoBehaviour
{
    public BoxCollider2D collider;
    public Vector3 start;
    public Vector3 end;
    public GeburahCoreScript geburah;
    private bool _damageEnabled;
    private float lifetime = 1;

    private Timer _lifeTime = new Timer();

    public void Init(GeburahCoreScript geburah,Vector3 start, Vector3 end)
    {
        _damageEnabled = true;
        this.start = start;
        this.end = end;
        transform.position = start;
        _lifeTime.StartTimer(lifetime);
        this.gameObject.SetActive(true);
        this.geburah = geburah;
    }

    private void FixedUpdate()
    {       
        if (_lifeTime.started)
        {
            // Timer progress drives a linear Lerp, so at half the lifetime the box sits midway
            // between start and end.
            var pos = Vector3.Lerp(start, end, _lifeTime.Rate);
            transform.position = pos;
            if (this._lifeTime.RunTimer())
            {
                transform.position = end;
                _damageEnabled = false;
            }
        }
    }

    /// <summary>
    /// Only entry counts, so during the sweep a unit is hit at most once per entry.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (_damageEnabled) 
        {
            CollisionCheck(collision);
        }
    }

    /// <summary>
    /// Rabbit units are not among the components checked, so they reach the early return.
    /// </summary>
    public void CollisionCheck(Collider2D collider)
    {
        var collisionTarget = collider.GetComponent<UnitMouseEventTarget>();
        if (collisionTarget == null)
        {
            return;
        }
        var origin = collisionTarget.target;
        if (origin == null)
        {
            return;
        }
        UnitModel model = null;
        if (origin.GetComponent<AgentUnit>() != null)
        {
            model = origin.GetComponent<AgentUnit>().model;
        }

        else if (origin.GetComponent<OfficerUnit>() != null)
        {
            model = origin.GetComponent<OfficerUnit>().model;
        }
        else if (origin.GetComponent<ChildCreatureUnit>() != null)
        {
            model = origin.GetComponent<ChildCreatureUnit>().Model;
        }

        else if (origin.GetComponent<CreatureUnit>() != null)
        {
            model = origin.GetComponent<CreatureUnit>().model;
        }
        else
        {
            return;
        }

        if (model == geburah.model)
        {
            return;
        }
        if (!model.IsAttackTargetable())
        {
            return;
        }
        geburah.GeburahGiveDamage(model, GeburahBoss.GeburahStaticInfo.MimicriMoveDamage, false);
    }
}
