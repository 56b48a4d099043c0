/*
 * A doctor who blesses the staff with a kiss. Every work lowers its counter; at zero it calls an
 * agent to its room (Uncontorllable_PlagueDoctor) and kisses it there (StartKiss; the kiss lasts
 * kissTime, OnKissAnimEnd): the agent is blessed and its name goes on the clock. The blessings are
 * kept from day to day (GetSaveData). With the twelfth the white night comes (the doctor's look
 * turns, OnPlagueDoctorAdventEnd) and the creature becomes the DeathAngel, whose apostles the
 * blessed agents become.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WhiteNightSpace
{
    public class PlagueDoctor : CreatureBase
    {
        public const int maxApostles = 12;
        public const string scriptName = "WhiteNightSpace.PlagueDoctor";
        private const float kissTime = 4f;

        private PlagueDoctorAnim animScript;
        private List<ApostleData> apostles = new List<ApostleData>();
        private AgentModel attracted;
        private AgentModel kissTarget;
        private Timer kissTimer = new Timer();
        private bool advent;

        public static void Log(string text, bool important = false)
        {
            if (important)
            {
                Debug.LogWarning("[PlagueDoctor] " + text);
            }
            else
            {
                Debug.Log("[PlagueDoctor] " + text);
            }
        }

        /// <summary>
        /// The line shown for the apostle number index (1 to 12): the doctor's data parameter
        /// "apostle_{index}", with the name of that apostle in its {0}.
        /// </summary>
        public static string GetApostleDescRefined(int index, List<ApostleGenData> list)
        {
            string name = string.Empty;
            foreach (ApostleGenData data in list)
            {
                if (data.index + 1 == index && data.data != null)
                {
                    name = data.data.Name;
                }
            }
            CreatureTypeInfo info = CreatureTypeList.instance.GetList().Find(x => x.script == scriptName);
            CreatureStaticData.ParameterData param = info == null ? null : info.creatureStaticData.GetParam("apostle_" + index);
            if (param == null || string.IsNullOrEmpty(param.desc))
            {
                return name;
            }
            return string.Format(param.desc, name);
        }

        public override void OnViewInit(CreatureUnit unit)
        {
            base.OnViewInit(unit);
            animScript = unit.animTarget as PlagueDoctorAnim;
            if (animScript != null)
            {
                animScript.SetScript(this);
                if (animScript.SkeletonAnim != null)
                {
                    animScript.SkeletonAnim.SetState(apostles.Count);
                }
            }
        }

        public override void OnStageStart()
        {
            base.OnStageStart();
            attracted = null;
            kissTarget = null;
            kissTimer.StopTimer();
            advent = false;
        }

        public override void OnStageEnd()
        {
            base.OnStageEnd();
            if (kissTarget != null)
            {
                ReleaseAgent(kissTarget);
            }
            if (attracted != null)
            {
                ReleaseAgent(attracted);
            }
            kissTarget = null;
            kissTimer.StopTimer();
        }

        public List<string> GetApostleNames()
        {
            List<string> names = new List<string>();
            foreach (ApostleData data in apostles)
            {
                names.Add(data.Name);
            }
            return names;
        }

        public override void OnReleaseWork(UseSkill skill)
        {
            base.OnReleaseWork(skill);
            if (!advent && attracted == null)
            {
                model.SubQliphothCounter();
            }
        }

        /// <summary>
        /// The counter is out: an agent not yet blessed is called to the room.
        /// </summary>
        public override void ActivateQliphothCounter()
        {
            base.ActivateQliphothCounter();
            List<AgentModel> candidates = new List<AgentModel>();
            foreach (AgentModel agent in AgentManager.instance.GetAgentList())
            {
                if (!agent.IsDead() && !agent.IsCrazy() && agent.GetMovableNode().GetPassage() != null && !IsBlessed(agent))
                {
                    candidates.Add(agent);
                }
            }
            if (candidates.Count == 0)
            {
                model.ResetQliphothCounter();
                return;
            }
            attracted = candidates[Random.Range(0, candidates.Count)];
            attracted.ForcelyCancelWork();
            attracted.SetUncontrollableAction(new Uncontorllable_PlagueDoctor(attracted, this));
        }

        private bool IsBlessed(AgentModel agent)
        {
            return apostles.Exists(x => x.instId == agent.instanceId);
        }

        public bool IsKissing()
        {
            return kissTarget != null;
        }

        /// <summary>
        /// The called agent stands before the doctor: the kiss begins.
        /// </summary>
        public void StartKiss(AgentModel agent)
        {
            if (kissTarget != null)
            {
                return;
            }
            kissTarget = agent;
            // Held for the kiss: the call that brought it here is over, and it may not walk away.
            agent.SetUncontrollableAction(null);
            agent.LoseControl();
            agent.StopAction();
            kissTimer.StartTimer(kissTime);
            if (animScript != null)
            {
                animScript.OnSetKiss();
            }
        }

        public override void OnFixedUpdate(CreatureModel creature)
        {
            base.OnFixedUpdate(creature);
            if (kissTimer.RunTimer())
            {
                OnKissAnimEnd();
            }
        }

        /// <summary>
        /// The kiss is over: the agent is blessed and free, and its name is on the clock.
        /// </summary>
        public void OnKissAnimEnd()
        {
            AgentModel agent = kissTarget;
            kissTarget = null;
            if (animScript != null)
            {
                animScript.OnSetKissEnd();
                animScript.OnEndKiss();
            }
            if (agent == null)
            {
                return;
            }
            ReleaseAgent(agent);
            model.ResetQliphothCounter();
            if (agent.IsDead() || IsBlessed(agent))
            {
                return;
            }
            ApostleData data = new ApostleData(agent);
            apostles.Add(data);
            int index = apostles.Count - 1;
            Log(data.Name + " is apostle " + apostles.Count);
            if (animScript != null)
            {
                animScript.StartAdventNameEffect(index, data.Name);
                if (animScript.SkeletonAnim != null)
                {
                    animScript.SkeletonAnim.SetState(apostles.Count);
                }
            }
            if (apostles.Count >= maxApostles)
            {
                StartAdvent();
            }
        }

        private void ReleaseAgent(AgentModel agent)
        {
            if (attracted == agent)
            {
                attracted = null;
            }
            if (agent.unconAction is Uncontorllable_PlagueDoctor)
            {
                agent.SetUncontrollableAction(null);
            }
            if (!agent.IsDead())
            {
                agent.GetControl();
            }
        }

        /// <summary>
        /// The called agent died on the way or was taken by something else.
        /// </summary>
        public void CancelAttract()
        {
            attracted = null;
            model.ResetQliphothCounter();
        }

        private void StartAdvent()
        {
            advent = true;
            Log("advent", true);
            if (animScript != null)
            {
                animScript.OnStartAdvent();
            }
            else
            {
                OnPlagueDoctorAdventEnd();
            }
        }

        /// <summary>
        /// The doctor's change is over: the creature is the white night now, with the blessed as
        /// its apostles, and the doctor starts over afterwards.
        /// </summary>
        public void OnPlagueDoctorAdventEnd()
        {
            List<ApostleData> blessed = new List<ApostleData>(apostles);
            apostles.Clear();
            DeathAngel angel = new DeathAngel();
            angel.SetApostles(blessed);
            DeathAngel.ChangeScript(model, angel, DeathAngel.scriptName);
            angel.Advent();
        }

        public override bool HasScriptSaveData()
        {
            return true;
        }

        public override Dictionary<string, object> GetSaveData()
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (ApostleData data in apostles)
            {
                list.Add(data.GetSaveData());
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("apostles", list);
            return dic;
        }

        public override void LoadData(Dictionary<string, object> dic)
        {
            List<Dictionary<string, object>> list = null;
            apostles.Clear();
            if (!GameUtil.TryGetValue(dic, "apostles", ref list) || list == null)
            {
                return;
            }
            foreach (Dictionary<string, object> data in list)
            {
                apostles.Add(new ApostleData(data));
            }
        }
    }
}
