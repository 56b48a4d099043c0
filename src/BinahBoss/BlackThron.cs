/*
 * Black thorn attack. When the animation's damage event fires, it picks up to maxCount distinct
 * targets and places a thorn projectile on each. Targets come first from agents, then from nearby
 * rabbits, then from officers, each drawn at random without repeats until the count is filled.
 * Animation events toggle the attack-type effect, play the attack sound and end the action. In
 * phase P3 the blizzard switches to its gaging form at start and, if invokeOverload is set, back
 * to default on damage.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BinahBoss
{ 
    public class BlackThron : BinahAction
    {
        /// <summary>
        /// Holds the requested number of thorns; GenThorn overwrites it with the number of targets
        /// actually found.
        /// </summary>
        private int maxCount;

        private List<BinahProjectile> blackThorn = new List<BinahProjectile>();

        private bool invokeOverload = true;

        public BlackThron(BinahCoreScript binah, int maxCount, bool invokeOverload = true) : base(binah) 
        {
            this.maxCount = maxCount;
            this.invokeOverload = invokeOverload;
        }

        public override void ParamInit()
        {
            AnimScript.OnStartAttack(BinahAttackType.SECOND_BLACKTHORN);

            if(binah.Phase == BinahPhase.P3)
            {
                binah.BossBase.StartBlizzardEffect(BinahBossBase.BlizzardEffect.GAGING);
            }
        }

        public override void OnAnimEventCalled(int index)
        {
            switch(index)
            {
                case 50:
                    AnimScript.TurnOnAttackTypeEffect();
                    break;
                case 51:
                    AnimScript.TurnOffAttackType();
                    break;
                case 200:
                    binah.MakeSound(BinahSoundInfo.Attack2);
                    break;
                // Event -100 is the end of the attack. OnAttackEnd does nothing here, so this is
                // how the action finishes once thorns exist.
                case -100:
                    EndAction();
                    break;
                default:
                    break;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            binah.MakeBattleDesc(BinahStaticData.ID_Thorn_Start);
        }

        private void GenThorn()
        {
            List<UnitModel> targets = new List<UnitModel>();

            // Copies the agent list, so removing drawn entries leaves the manager's list as it
            // was.
            List<AgentModel> agents = new List<AgentModel>(AgentManager.instance.GetAgentList());
            if(agents.Count > 0)
            {
                // Each draw removes its pick from the pool, so the loop takes at most the smaller
                // of pool size and maxCount; for example, 5 agents with maxCount 3 give 3 distinct
                // agents.
                while(agents.Count > 0 && targets.Count < maxCount)
                {
                    AgentModel agent = agents[Random.Range(0, agents.Count)];
                    agents.Remove(agent);
                    if (targets.Contains(agent))
                        continue;
                    else
                        targets.Add(agent);
                }
            }

            if(targets.Count < maxCount)
            {
                // Rabbits only fill the slots the agents left; with maxCount 3 and one agent, up
                // to two rabbits are taken.
                List<RabbitModel> rabbits = binah.GetNear<RabbitModel>(false);
                if (rabbits.Count > 0)
                {
                    while (rabbits.Count > 0 && targets.Count < maxCount)
                    {
                        RabbitModel rabbit = rabbits[Random.Range(0, rabbits.Count)];
                        rabbits.Remove(rabbit);
                        if (targets.Contains(rabbit))
                            continue;
                        else
                            targets.Add(rabbit);
                    }
                }
            }

            if(targets.Count < maxCount)
            {
                // Officers are the last pool and are used only if agents and rabbits together fell
                // short.
                List<OfficerModel> officers = new List<OfficerModel>(OfficerManager.instance.GetOfficerList());

                if (officers.Count > 0)
                {
                    while (officers.Count > 0 && targets.Count < maxCount)
                    {
                        OfficerModel officer = officers[Random.Range(0, officers.Count)];
                        officers.Remove(officer);
                        if (targets.Contains(officer))
                            continue;
                        else
                            targets.Add(officer);
                    }
                }
            }

            // Shrinks maxCount to the number of targets found, so the spawn loop below stays
            // inside the list.
            maxCount = targets.Count;

            // With no targets the action ends, and the loop below then runs zero times.
            if(maxCount == 0)
            {
                EndAction();
            }

            for(int i = 0; i < maxCount; i++)
            {
                UnitModel target = targets[i];
                Vector3 pos = target.GetCurrentViewPosition();
                float scale = target.GetMovableNode().currentScale;
                BinahProjectile proj = null;
                if(binah.GenProjectile(pos, scale, BinahProjectileType.BLACKTHORN, out proj))
                {
                    // Start and destination are both the target's position, so the thorn appears
                    // on the target itself.
                    proj.Init(pos, pos, 0f, 10f, BinahStaticData.Second_BlackThron);
                    proj.SetRecordState(true);
                    proj.SetDamageState(false);
                    proj.animator.transform.localScale = Vector3.one * 2;
                    proj.Size = Vector2.one * 2;
                    proj._eventHandler = proj.animator.GetComponent<AnimatorEventHandler>();
                    proj.SetGiveDamage(proj.ThronGiveDamage);

                    blackThorn.Add(proj);
                }
            }

            // Ends the action if every projectile spawn failed, since no thorn exists to carry the
            // attack.
            if(blackThorn.Count == 0)
            {
                EndAction();
            }
        }

        public override void OnGiveDamage()
        {
            GenThorn();

            ShockwaveEffect.Invoker(binah.model.GetCurrentViewPosition(), binah.model, 3f, 600f, EffectLifetimeType.NORMAL);
            if (invokeOverload)
            {
                if (binah.Phase == BinahPhase.P3)
                {
                    binah.BossBase.StartBlizzardEffect(BinahBossBase.BlizzardEffect.DEFAULT);
                }
            }
        }

        public override void OnAttackEnd()
        {
        }

        public override void OnEnd()
        {
            AnimScript.TurnOffAttackType();
            base.OnEnd();
        }
    }
}
