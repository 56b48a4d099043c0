/*
 * Hides an eaten agent and makes it invincible while it is inside the wolf, then restores or kills
 * it. Release in the room restores half HP and mental; release elsewhere restores full values and
 * grants the wolf's gift. OnDieByWolf lifts invincibility before Die.
 */
using UnityEngine;

public class Uncontrollable_WolfEaten : UncontrollableAction
{
    public AgentModel agent;
    BigBadWolf wolf;

    public Uncontrollable_WolfEaten(AgentModel agent, BigBadWolf wolf)
    {
        this.wolf = wolf;
        this.agent = agent;
    }

    public override void Init()
    {
        HideUnit();
    }

    void HideUnit()
    {
        agent.SetInvincible(true);
        agent.GetUnit().gameObject.SetActive(false);
    }

    public void OnRelease(bool isInRoom)
    {
        agent.SetInvincible(false);
        agent.GetUnit().gameObject.SetActive(true);
        if (isInRoom)
        {
            agent.hp = agent.maxHp / 2f;
            agent.mental = agent.maxMental / 2f;
        }
        else
        {
            agent.hp = agent.maxHp;
            agent.mental = agent.maxMental;
            wolf.AddGift(agent);
        }
        
    }

    public void OnDieByWolf()
    {
        agent.SetInvincible(false);
        agent.Die();
    }
}
