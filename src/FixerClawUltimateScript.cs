/*
 * Builds a thin trigger strip between two points for a short-lived strike and reports each unit it
 * touches to the FixerClaw owner, once per unit. Init must run first. It adds the BoxCollider2D,
 * sizes it to the distance between the points, centres it at their midpoint, turns it to match
 * their slope and attaches an AutoDestroyer set to 0.3 seconds. Every trigger callback feeds
 * CheckCollision, which filters by unit kind and state. GiveDamage then records each unit in
 * damaged so that repeat contacts are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerClawUltimateScript : MonoBehaviour
{
    private BoxCollider2D col;
    private FixerClaw script;
    /// <summary>
    /// Units already reported. It is checked before every report, so each unit reaches
    /// OnUltimateCollide at most once during this object's life.
    /// </summary>
    List<UnitModel> damaged = new List<UnitModel>();

    public void Init(FixerClaw script, Vector3 startPos, Vector3 endPos)
    {
        this.script = script;
        col = gameObject.AddComponent<BoxCollider2D>();
        
        float distance = Vector3.Distance(startPos, endPos);
        // Width is the full span between the points and height a fixed 0.4, so before rotation the
        // strip runs along its local x axis.
        col.size = new Vector3(distance, 0.4f, 1); 

        Vector3 center = (startPos + endPos) / 2;
        col.transform.position = center;

        // Slope magnitude only; the sign is set below. Example: from (0,0) to (4,4) this gives 1,
        // and Atan(1) in degrees turns the strip by 45.
        float gradient = Mathf.Abs(startPos.y - endPos.y) / Mathf.Abs(startPos.x - endPos.x);
        // The slope is made negative when one point is up and to the left of the other. From (4,0)
        // to (0,4) it becomes -1, which gives a -45 degree turn.
        if ((startPos.y < endPos.y && startPos.x > endPos.x) || (endPos.y < startPos.y && endPos.x > startPos.x))
            gradient *= -1;

        gradient = Mathf.Rad2Deg * Mathf.Atan(gradient);

        col.transform.Rotate(0, 0, gradient);

        col.isTrigger = true;

        AutoDestroyer auto = gameObject.AddComponent<AutoDestroyer>();
        auto.destroyTime = 0.3f;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // col is only set in Init, so contacts before Init are ignored here and in the other two
        // callbacks.
        if(col)
            CheckCollision(collision);
    }
    /// <summary>
    /// Stay and exit also feed CheckCollision, so a unit already inside the strip when it appears
    /// is still caught; damaged keeps this from repeating.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (col == false) return;
        
        CheckCollision(collision);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (col == false) return;
        
        CheckCollision(collision);
    }

    void CheckCollision(Collider2D collision)
    {
        UnitMouseEventTarget mouseEvent = collision.GetComponent<UnitMouseEventTarget>();
        if (mouseEvent == null) return;

        MonoBehaviour obj = mouseEvent.target;
        if (obj == null) return;

        // Only the first matching unit component is handled, and each branch rejects dead or
        // untargetable models before reporting.
        if (obj.GetComponent<OfficerUnit>() != null) 
        {
            OfficerModel model = obj.GetComponent<OfficerUnit>().model;
            if (model.IsDead()) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<AgentUnit>() != null) 
        {
            AgentModel model = obj.GetComponent<AgentUnit>().model;
            if (model.IsDead()) return;
            if (!model.IsAttackTargetable()) return;
            // Agents with a current skill set are skipped by this strike.
            if (model.currentSkill != null) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<CreatureUnit>() != null) 
        {
            CreatureModel model = obj.GetComponent<CreatureUnit>().model;
            if (model.hp <= 0) return;
            // Creatures whose script is a FixerCreature are excluded.
            if (model.script is FixerCreature) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<ChildCreatureUnit>() != null) 
        {
            ChildCreatureModel model = obj.GetComponent<ChildCreatureUnit>().Model;
            if (model.hp <= 0) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<RabbitUnit>() != null)
        {
            RabbitModel model = obj.GetComponent<RabbitUnit>().model;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }
    }

    void GiveDamage(UnitModel unit)
    {
        // The unit is recorded even when script is null, so it is not reported later either.
        if (CheckDamageTarget(unit)) return;

        damaged.Add(unit);
        if (script != null)
        {
            if (script.OnUltimateCollide(unit))
            {
            }
        }
    }

    bool CheckDamageTarget(UnitModel unit)
    {
        bool check = false;
        if (damaged.Contains(unit)) check = true;
        return check;
    }
}
