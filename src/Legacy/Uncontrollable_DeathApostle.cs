/*
 * Drives a worker who has been turned into an apostle of the DeathAngel creature and now acts on
 * its own under an UncontrollableAction. Init sends OnAgentDead for the worker and swaps its UI
 * for a name label. It then calls TransformCall, which loads the apostle animator and blocks
 * Execute until the animator reports OnTransformAnimEnd. The subclasses' Execute loops share
 * CheckNearUnit to collect valid targets on the current passage and to note workers met for the
 * first time. OnPrevDie either leaves a suppressed apostle invincible until OnResurrect, or, after
 * ForcelyDie, lets it die for real; OnDie and OnKillAgent delete agents permanently through
 * DeathAngel.DeletePermanetly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Status;
using Random = UnityEngine.Random;
namespace Legacy
{
    public class Uncontrollable_DeathApostle : UncontrollableAction
    {
        #region res
        /// <summary>
        /// Prefab paths: the name label is loaded in Init and the apostle animator in
        /// TransformCall.
        /// </summary>
        public const string NameUISrc = "UIComponent/ApostleName";
        public const string AnimSrc = "Unit/CreatureAnimator/Apostle/DeathAngelApostle";

        #endregion
        /// <summary>
        /// Stays -1 until a subclass constructor sets it. Init uses it to look up the apostle's
        /// name, and TeleportToAngel acts only for 0 and 10.
        /// </summary>
        public int apostleNumber = -1;
        /// <summary>
        /// Subclasses set this while an attack animation runs. While it is true, their Execute does
        /// not take the early return for suppressed apostles.
        /// </summary>
        public bool isAttackAnimPlaying = false;
        /// <summary>
        /// Applied as the final local scale of the animator object after it is parented to the
        /// worker unit.
        /// </summary>
        private Vector3 agentAttachScale = new Vector3(4f, 4f, 1000f);

        #region status

        protected WorkerModel model = null;
        protected UnitModel _currentAttackTarget = null;
        protected DeathAngelApostleAnim animScript = null;
        /// <summary>
        /// Each worker is added once. Code past the first-encounter check in CheckNearUnit, such as
        /// ordering a counter-attacking agent to suppress this apostle, runs only the first time a
        /// worker is met.
        /// </summary>
        protected List<WorkerModel> encounteredWorker = new List<WorkerModel>();
        public Sprite hairSprite = null;
        /// <summary>
        /// While true, the subclass Execute loops neither pick a new target nor call MakeMovement.
        /// </summary>
        public bool animTrans = false;

        # endregion
        #region state
        /// <summary>
        /// Set by subclass constructors. It supplies the Iudas apostle, apostle names, the passage
        /// a guard stays on and the teleport nodes.
        /// </summary>
        protected DeathAngel angel;
        /// <summary>
        /// True from TransformCall until OnTransformAnimEnd; every subclass Execute returns early
        /// while it is set.
        /// </summary>
        protected bool isTranforming = false;
        /// <summary>
        /// Set in OnPrevDie and cleared in OnResurrect. It blocks OnClick, and it stops Execute
        /// unless an attack animation is playing.
        /// </summary>
        protected bool isSuppressed = false;
        #endregion
        #region condition
        /// <summary>
        /// Set only by ForcelyDie. It sends OnPrevDie into the real-death branch and makes Execute
        /// call OnRealDie on a suppressed apostle.
        /// </summary>
        protected bool forcelyDie = false;
        /// <summary>
        /// Set through SetGuardAngel. A guard roams the angel's passage instead of the whole map
        /// and is teleported back when it leaves it.
        /// </summary>
        protected bool guardAngel = false;
        #endregion
        public WorkerModel Model
        {
            get
            {
                return model;
            }
        }
        protected UnitModel currentAttackTarget
        {
            get
            {
                return _currentAttackTarget;
            }
            set
            {
                // Logs the name of each non-null target it is given.
                _currentAttackTarget = value;
                if (value != null)
                    Debug.Log("target" + value.GetUnitName());
            }
        }
        protected MovableObjectNode movable
        {
            get
            {
                // Read fresh from model on every access, so it must not be used before a
                // constructor sets model.
                return model.GetMovableNode();
            }
        }
        /// <summary>
        /// Clears near, fills it with valid units on the apostle's passage and returns whether any
        /// were found. If the apostle has no passage, the list stays empty and the method returns
        /// false.
        /// </summary>
        protected virtual bool CheckNearUnit(ref List<UnitModel> near)
        {
            near.Clear();
            PassageObjectModel currentPassage = movable.GetPassage();
            DeathAngel.Apostle AngleOhNeverMind = angel.GetIudas();
            // When GetIudas returns null, rod is null and no worker is skipped by the first check.
            WorkerModel rod=AngleOhNeverMind != null ? AngleOhNeverMind.apostle : null;
            if (currentPassage != null)
            {
                MovableObjectNode[] units = currentPassage.GetEnteredTargets(movable);
                foreach (MovableObjectNode unit in units)
                {
                    UnitModel target = unit.GetUnit();
                    if (target is WorkerModel)
                    {
                        //사제 수정
                        if (target.Equals(rod))
                        {
                            continue;
                        }
                        else if ((target as WorkerModel).IsDead())
                        {
                            continue;
                        }
                        else if ((target as WorkerModel).willDead)
                        {
                            continue;
                        }
                        else if ((target as WorkerModel) is AgentModel &&  !(target as AgentModel).activated)
                        {
                            continue;
                        }
                        else if (target.Equals(model))
                        {
                            continue;
                        }
                        else if ((target as WorkerModel).HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                        {
                            continue;
                        }
                        else if ((target as WorkerModel).unconAction is Uncontrollable_DeathApostle)
                        {
                            continue;
                        }
                        // A worker is added to near before the first-encounter check, so it stays
                        // a target on every later call.
                        if (!near.Contains(target))
                        {
                            near.Add(target);
                        }
                        if (encounteredWorker.Contains(target as WorkerModel))
                        {
                            continue;
                        }
                        else
                        {
                            encounteredWorker.Add(target as WorkerModel);
                        }
                        if (target is AgentModel)
                        {
                            AgentModel worker = target as AgentModel;

                            // Panicking, crazy or already uncontrolled agents are left alone. Any
                            // other agent with counterAttackEnabled is ordered once to Suppress
                            // this apostle.
                            if (worker.IsPanic() ||
                                worker.IsCrazy() ||
                                worker.unconAction != null)
                            {
                                continue;
                            }
                            else if ((target as AgentModel).counterAttackEnabled)
                            {
                                (target as AgentModel).Suppress(Model, false);
                            }
                        }
                    }
                    else if (target is CreatureModel)
                    {
                        CreatureModel creature = target as CreatureModel;
                        // Creatures with a DeathAngel, PlagueDoctor or SilentOrchestra script are
                        // never targeted.
                        if (creature.script != null)
                        {
                            if (creature.script is DeathAngel)
                            {
                                continue;
                            }
                            if (creature.script is PlagueDoctor)
                            {
                                continue;
                            }
                            if (creature.script is SilentOrchestra)
                            {
                                continue;
                            }
                        }
                        // Creatures with these two metadata ids are also excluded.
                        if (creature.metadataId == 100015)//네임드 십장생
                        {
                            continue;
                        }
                        if (creature.metadataId == 100014)//네임드 머더AI
                        {
                            continue;
                        }
                        // Creatures that are suppressed or returning from suppression are passed
                        // over.
                        if (creature.state == CreatureState.SUPPRESSED_RETURN || creature.state == CreatureState.SUPPRESSED)
                        {
                            continue;
                        }
                        if (!near.Contains(target))
                        {
                            near.Add(target);
                        }
                    }
                    else if (target is StandingItemModel)
                    {
                        // A standing item is added only if it has a script, that script is
                        // attackable, and it is none of the listed types.
                        StandingItemScriptBase script = (target as StandingItemModel).script;
                        if (script == null) continue;
                        if (script is ChopLeg) continue;
                        if (script is CircusTent) continue;
                        if (script.IsAttackable() == false) continue;
                        if (script is GrandmaBug) continue;
                        if (script is MotherBug) continue;
                        near.Add(target);
                    }
                }
            }
            return near.Count != 0;
        }
        public WorkerModel GetModel()
        {
            return model;
        }
        #region uncon command

        /// <summary>
        /// OnAgentDead is sent for the worker first. Its normal UI is then disabled, its click area
        /// is enabled, and the name label is attached.
        /// </summary>
        public override void Init()
        {
            GameObject NAMEObj = Prefab.LoadPrefab(NameUISrc);
            Notice.instance.Send(NoticeName.OnAgentDead, model);

            model.GetWorkerUnit().DisableUI();
            model.GetWorkerUnit().SetClickArea(true);
            model.GetWorkerUnit().AttachUI(NAMEObj);

            // If the name lookup throws NullReferenceException, for example because GetApostle
            // finds nothing for apostleNumber, the label shows "Error".
            try
            {
                NAMEObj.transform.GetChild(0).GetComponent<Text>().text = angel.GetApostle(apostleNumber).name.GetName();
            }
            catch (System.NullReferenceException)
            {
                NAMEObj.transform.GetChild(0).GetComponent<Text>().text = "Error";
            }
            GameObject agentName = NAMEObj.transform.GetChild(0).gameObject;
            Vector3 agentnamePos = agentName.transform.localPosition;
            // Lifts the name text 1.3 local units above its prefab position.
            agentnamePos.y += 1.3f;
            agentName.transform.localPosition = agentnamePos;
            // The transform starts only after the label is in place.
            TransformCall();

        }
        /// <summary>
        /// While the transform plays, the animator runs in UnscaledTime, so Time.timeScale does not
        /// affect it; OnTransformAnimEnd sets it back to Normal.
        /// </summary>
        public virtual void TransformCall()
        {
            isTranforming = true;
            GameObject animObj = Prefab.LoadPrefab(AnimSrc);
            animObj.transform.SetParent(model.GetWorkerUnit().transform);
            DeathAngelApostleAnim animator = animObj.GetComponent<DeathAngelApostleAnim>();
            animScript = animator;

            animator.SetScript(this);
            animator.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            Debug.Log("EFfect  guard Angel : " + guardAngel);
            // The headBack object is shown only for a guard apostle, so SetGuardAngel must run
            // before this to affect it.
            animator.headBack.SetActive(guardAngel);
            animObj.transform.localScale = Vector3.one;
            animObj.transform.localPosition = Vector3.zero;
            // Resetting to one first and then applying agentAttachScale leaves the final scale at
            // (4, 4, 1000).
            animObj.transform.localScale = agentAttachScale;
        }
        /// <summary>
        /// Sets base max HP to 250, fully heals and sets base movement to 4. Subclass Init methods
        /// also set these values, so whichever call runs last decides them.
        /// </summary>
        public void SetGuardAngel(bool guard)
        {
            guardAngel = guard;
            model.baseMaxHp = 250;
            model.RecoverHP(model.maxHp);
            model.baseMovement = 4f;
        }
        public bool IsGuard()
        {
            return guardAngel;
        }
        public override void OnStageEnd()
        {
            // Invincibility is cleared before Die.
            model.SetInvincible(false);
            model.Die();
        }

        /// <summary>
        /// Both branches stop movement and actions, clear commands and the target, and send
        /// UnconWorkerDead. Without forcelyDie, the apostle stays invincible and plays
        /// OnSuppressed, waiting for OnResurrect; with it, invincibility is lifted and OnRealDie
        /// plays.
        /// </summary>
        public override void OnPrevDie()
        {
            if (!forcelyDie)
            {
                Debug.Log("제압되었습니다");
                StopMovement();
                isSuppressed = true;
                model.StopAction();
                model.ClearUnconCommand();
                model.SetInvincible(true);
                Notice.instance.Send(NoticeName.UnconWorkerDead, model);
                currentAttackTarget = null;
                animScript.OnSuppressed();

            }
            else
            {   
                
                Debug.Log("제압되었습니다dddd");
                StopMovement();

                isSuppressed = true;
                model.StopAction();
                model.ClearUnconCommand();
                model.SetInvincible(false);
                Notice.instance.Send(NoticeName.UnconWorkerDead, model);
                currentAttackTarget = null;
                animScript.OnRealDie();


            }
        }
        /// <summary>
        /// Acts only on a suppressed apostle. hp is zeroed first, so RecoverHP(maxHp) starts from
        /// an empty bar.
        /// </summary>
        public virtual void OnResurrect()
        {
            if (!isSuppressed) return;
            isSuppressed = false;
            model.hp = 0;
            model.RecoverHP(model.maxHp);
            model.SetInvincible(false);
            animScript.OnResurrect();

        }
        /// <summary>
        /// A suppressed apostle ignores clicks; otherwise the click opens a Suppress command window
        /// for this worker.
        /// </summary>
        public override void OnClick()
        {

            if (isSuppressed == true)
                return;

            CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, model);

        }
        #endregion
        #region Action
        protected virtual UnitModel GetRandomNearTarget(List<UnitModel> near)
        {
            if (near.Count == 0) return null;

            // The integer Random.Range excludes its upper bound, so with 3 units the index is 0, 1
            // or 2.
            int index = Random.Range(0, near.Count);
            return near[index];
        }

        /// <summary>
        /// Returns null for worker types other than AgentModel and OfficerModel.
        /// </summary>
        public virtual WorkerCommand GetCurrentCommand()
        {
            if (model is AgentModel)
            {
                return (model as AgentModel).GetCurrentCommand();
            }
            if (model is OfficerModel)
            {
                return (model as OfficerModel).GetCurrentCommand();
            }
            return null;
        }

        /// <summary>
        /// A guard picks a random node on the angel's current passage; any other apostle takes a
        /// random roaming node from MapGraph.
        /// </summary>
        public virtual void MakeMovement()
        {

            MapNode node;
            if (guardAngel)
            {
                MapNode[] nodes = angel.GetCurrentPassage().GetNodeList();
                node = nodes[Random.Range(0, nodes.Length)];
                model.MoveToNode(node);
            }
            else
            {
                node = MapGraph.instance.GetRoamingNodeByRandom();
                model.MoveToNode(node);
            }
        }
        public virtual void StopMovement()
        {
            model.GetMovableNode().StopMoving();
            model.StopAction();
        }
        /// <summary>
        /// Only apostle 0 (angel.Left) and apostle 10 (angel.Right) have a teleport node; all
        /// others return without stopping.
        /// </summary>
        public virtual void TeleportToAngel()
        {
            MapNode target = null;
            if (apostleNumber == 0)
            {
                target = angel.Left;
            }
            else if (apostleNumber == 10)
            {
                target = angel.Right;
            }

            if (target == null)
            {
                return;
            }

            StopMovement();
            movable.SetCurrentNode(target);
            // Both the node and the passage are set, so the passage checks in Execute see the new
            // location on the next call.
            movable.currentPassage = target.GetAttachedPassage();
        }
        public virtual void ForcelyDie()
        {
            // The flag is set before the 10000 R damage, so OnPrevDie takes the real-death branch
            // when it runs.
            forcelyDie = true;
            model.SetInvincible(false);
            model.TakeDamage(new DamageInfo(Status.RwbpType.R, 10000f));
        }
        public override void OnDie()
        {

            base.OnDie();
            Debug.Log("Apostle Die: " + model.name);
            // Only agents are deleted permanently; officers are not.
            if (model is AgentModel)
            {
                DeathAngel.DeletePermanetly(model as AgentModel);
            }
        }
        public virtual void OnKillAgent(AgentModel agent)
        {
            DeathAngel.DeletePermanetly(agent);
        }
        /// <summary>
        /// Called back by the animator that got this script in TransformCall; it ends the transform
        /// block and returns the animator to scaled time.
        /// </summary>
        public virtual void OnTransformAnimEnd()
        {
            Debug.Log("Transofrm ended");
            if (isTranforming)
            {
                isTranforming = false;
            }
            animScript.animator.updateMode = AnimatorUpdateMode.Normal;

        }
        public override bool HasAttackAnim()
        {
            return true;
        }
        public override void SetAttackAnim()
        {
            WorkerUnit unit = model.GetWorkerUnit();
            animScript.Attack();
        }
        #endregion
        /// <summary>
        /// False when there is no model or the worker is dead.
        /// </summary>
        public override bool IsPreferredTouch()
        {
            if (model == null)
            {
                return false;
            }
            return (!model.IsDead());
        }

    }
}
