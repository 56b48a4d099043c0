/*
 * Runs an escaping creature that transforms and then charges along horizontal passages, hopping
 * between them through portals and biting units in front of it. Escape starts transformTimer,
 * whose end command ChangeDark switches to the dark state, arms canOpenPortal and starts
 * beforeChargeTimer. UniqueEscape runs the timers each tick and opens portals near entranceNode.
 * When beforeChargeTimer expires it calls Charge, whose arrival calls Teleport, and Teleport
 * re-arms the cycle. Swallow rate-limits bites per target through AttackDelay entries. Dead
 * workers are collected in deads and hidden as the creature passes over them. ParamInit resets the
 * shared timers, sound handle and delay list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MagicalGirl_2 : CreatureBase
{
    private const string sound_Change = "Change";
    private const string sound_Default = "Default";
    private const string sound_Move = "Move";
    private const string sound_Laugh = "Laugh";
    private const string sound_Warp = "Warp";
    private const string sound_Dead = "Dead";
    private const string sound_Attack = "Attack";

    private const int dmgMin = 390;
    private const int dmgMax = 410;
    private const float attackSpace = 0.75f;
    private const float swallowSpace = 0.1f;
    private const float portalSpace = 1.8f;
    private const float laughFreq = 20f;
    private const float transformDelay = 1.5f;
    private const float bloodMakeTime = 30f;
    private const float bloodCycleFreq = 0.7f;
    private const float beforeEscapeDelay = 3f;
    private const float damageDelay = 1f;
    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so the +1 makes the roll 390 to 410
    /// inclusive.
    /// </summary>
    private static int GetDmg { get { return UnityEngine.Random.Range(dmgMin, dmgMax + 1); } }

    /// <summary>
    /// Per-target cooldown: while an enabled entry exists for a unit, Swallow skips that unit;
    /// UniqueEscape ticks each entry and drops it once it is disabled.
    /// </summary>
    public class AttackDelay
    {
        private bool enable;
        private UnitModel target;
        private float remainDelay;

        public AttackDelay(UnitModel target, float remainDelay)
        {
            enable = true;
            this.target = target;
            this.remainDelay = remainDelay;
        }

        public void Process()
        {
            // Counts down in frame time, so with damageDelay of 1 the entry stays enabled for
            // about one second of frames.
            remainDelay -= Time.deltaTime;
            if (remainDelay <= 0)
                enable = false;
        }

        public UnitModel GetModel()
        {
            return target;
        }

        public bool IsEnable()
        {
            return enable;
        }
    }

    private RwbpType dmgType = RwbpType.R;
    private Timer bloodMakeTimer = new Timer();
    private Timer bloodCycleTimer = new Timer();
    private Timer beforeChargeTimer = new Timer();
    private Timer transformTimer = new Timer();
    private Timer laughTimer = new Timer();

    /// <summary>
    /// Assigned only in ParamInit; UniqueEscape and Swallow use it, so ParamInit must have run
    /// first, as OnStageStart ensures.
    /// </summary>
    private List<AttackDelay> attackDelays;
    private bool canOpenPortal = false;
    private MapNode exitNode;
    private MapNode entranceNode;
    private MapNode currentAttackEnd;
    /// <summary>
    /// Workers seen dead on the current passage; removed holds those already hidden and turned into
    /// viscera, so each corpse is processed once.
    /// </summary>
    private List<WorkerModel> deads = new List<WorkerModel>();
    private List<WorkerModel> removed = new List<WorkerModel>();
    /// <summary>
    /// Slot 0 holds the Default sound started on stage start and stopped by ChangeDark; slot 1
    /// holds the Move sound, stopped by ParamInit.
    /// </summary>
    private SoundEffectPlayer[] effects = new SoundEffectPlayer[2];

    private MagicalGirl_2Anim _animScript;
    /// <summary>
    /// Caches the animation script on first access.
    /// </summary>
    public MagicalGirl_2Anim animScript { get { return _animScript == null ? _animScript = Unit.animTarget as MagicalGirl_2Anim : _animScript; } }


    public override void OnInit()
    {
        base.OnInit();
    }

    public override void ParamInit()
    {
        // Resets the first portal anchor to the workspace node, the same node ChangeDark uses as
        // the first charge target.
        entranceNode = model.GetWorkspaceNode();

        bloodMakeTimer.StopTimer();
        bloodCycleTimer.StopTimer();

        model.ClearCommand();

        if (effects[1] != null)
        {
            effects[1].Stop();
            effects[1] = null;
        }

        attackDelays = new List<AttackDelay>();
    }

    public override void OnStageStart()
    {
        animScript.SetScript(this);
        ChangeNormal();
        // deads and removed are replaced here only, not in ParamInit, so they persist across
        // suppression within a stage.
        ParamInit();
        deads = new List<WorkerModel>();
        removed = new List<WorkerModel>();

        MakeSound(sound_Default);
    }

    public override void OnSuppressed()
    {
        ParamInit();
        MakeSound(sound_Dead);

        // Both portals are torn down on suppression, since no charge will follow to remove them.
        animScript.RemovePortal(animScript.Entrance);
        animScript.RemovePortal(animScript.Exit);
    }

    public override void OnReturn()
    {
        model.ResetQliphothCounter();
        ChangeNormal();

        // Clears a pending isDead trigger on the transformed animator before the creature can
        // escape again.
        animScript.TransformedAnim.ResetTrigger("isDead");
    }

    public override void OnStageRelease()
    {
        ParamInit();
    }

    public override void UniqueEscape()
    {
        // Nothing below runs at zero hp, including the timers, so transformation, portals and
        // charges all halt.
        if (model.hp <= 0)
            return;

        model.CheckNearWorkerEncounting();

        // transformTimer carries ChangeDark as its end command, so running it here is what
        // completes the transformation started in Escape.
        transformTimer.RunTimer();

        // The first laugh comes 3 seconds after ChangeDark, then one every laughFreq (20) seconds.
        if (laughTimer.RunTimer())
        {
            MakeSound(sound_Laugh);
            laughTimer.StartTimer(laughFreq);
        }

        // Once a kill has started bloodMakeTimer, MakeBlood repeats every bloodCycleFreq seconds.
        // bloodMakeTimer is run here as well, so the cycle stops once bloodMakeTime has passed.
        if (bloodMakeTimer.started)
        {
            bloodMakeTimer.RunTimer();
            if (bloodCycleTimer.started)
                bloodCycleTimer.RunTimer();
            else
            {
                bloodCycleTimer.SetEndCmd(MakeBlood);
                bloodCycleTimer.StartTimer(bloodCycleFreq);
            }
        }

        // Expiry removes both portals and then starts the charge; after Teleport this fires almost
        // immediately because of its 0.01 second restart.
        if (beforeChargeTimer.RunTimer())
        {
            animScript.RemovePortal(animScript.Entrance);
            animScript.RemovePortal(animScript.Exit);
            Charge();
        }

        // Only x distance counts: with portalSpace 1.8, a creature at x 10 opens portals once
        // entranceNode lies between x 8.2 and 11.8. canOpenPortal is cleared so this happens once
        // per charge.
        if (canOpenPortal)
        {
            Vector3 cPos = model.GetCurrentViewPosition();
            if (Math.Abs(cPos.x - entranceNode.GetPosition().x) <= portalSpace)
            {
                canOpenPortal = false;
                OpenPortal();
            }
        }

        if (movable != null && currentPassage != null)
        {
            foreach (MovableObjectNode target in currentPassage.GetEnteredTargets(movable))
            {
                UnitModel unit = target.GetUnit();
                float posX = target.GetCurrentViewPosition().x;
                float cPosX = model.GetCurrentViewPosition().x;
                // A target is bitten only within attackSpace and on the facing side: facing RIGHT
                // needs posX >= cPosX, facing LEFT needs posX < cPosX. At x 5 facing right, a unit
                // at 5.5 is bitten and one at 4.6 is not.
                if (Math.Abs(posX - cPosX) <= attackSpace
                    && ((model.GetDirection() == UnitDirection.RIGHT) == (posX >= cPosX)))
                {
                    Swallow(target.GetUnit());
                }

                // Any dead worker on the passage is recorded once, whether or not this creature
                // killed it.
                if (unit.hp <= 0 && unit is WorkerModel)
                {
                    if (deads.Contains(unit as WorkerModel))
                        continue;

                    Debug.Log(unit.GetUnitName() + " is dead!!!!!!!!!!!!!!!!!");
                    Debug.Log(posX);

                    deads.Add(unit as WorkerModel);
                }
            }
        }

        // Iterates backwards so RemoveAt does not skip the entry after a removed one.
        for (int i = attackDelays.Count - 1; i >= 0; i--)
        {
            attackDelays[i].Process();
            if (!attackDelays[i].IsEnable())
                attackDelays.RemoveAt(i);
        }

        // A corpse is consumed when the creature is within swallowSpace (0.1) of it horizontally.
        // It is shrunk to scale 0, its shadow removed and its node deactivated, then recorded in
        // removed.
        for (int i = deads.Count - 1; i >= 0; i--)
        {
            Vector3 cPos = model.GetCurrentViewPosition();
            if (Math.Abs(cPos.x - deads[i].GetCurrentViewPosition().x) <= swallowSpace)
            {
                if (removed.Contains(deads[i]))
                    continue;

                Debug.Log("make viscera by " + deads[i].name);

                deads[i].GetMovableNode().currentScale = 0f;
                deads[i].GetWorkerUnit().RemoveShadow();
                deads[i].GetMovableNode().SetActive(false);

                removed.Add(deads[i]);

                MakeViscera();
            }
        }
    }

    public override void Escape()
    {
        model.Escape();

        // ChangeDark runs transformDelay (1.5) seconds later through transformTimer.RunTimer in
        // UniqueEscape.
        transformTimer.SetEndCmd(ChangeDark);
        transformTimer.StartTimer(transformDelay);

        GameObject effectTest = Prefab.LoadPrefab("Effect/Creature/MagicalGirl_2/Transform/MagicalGirl_2_Transform");
        effectTest.transform.position = model.GetCurrentViewPosition() + new Vector3(0, 1, -10);
        effectTest.transform.localScale = Vector3.one;
    }

    private void ChangeNormal()
    {
        animScript.ChangeMagicalState(false);
    }

    private void ChangeDark()
    {
        // Stops the Default sound before the Change and Move sounds play.
        if (effects[0] != null)
        {
            effects[0].Stop();
            effects[0] = null;
        }

        MakeSound(sound_Change);

        animScript.ChangeMagicalState(true);
        canOpenPortal = true;

        // The first charge targets the workspace node, where entranceNode also starts, so the
        // first portal pair opens as soon as the creature is near its workspace.
        currentAttackEnd = model.GetWorkspaceNode();
        // Charge begins beforeEscapeDelay (3) seconds later unless OnAnimTransEnded restarts the
        // timer.
        beforeChargeTimer.StartTimer(beforeEscapeDelay);
        laughTimer.StartTimer(3f);

        MakeSound(sound_Move);
    }

    private void SetAttackNode()
    {
        MapNode[] nodes = currentPassage.GetNodeList();
        List<MapNode> nodesAsList = new List<MapNode>(nodes);
        nodesAsList.Sort(MapNode.CompareByX);

        Vector3 cPos = model.GetCurrentViewPosition();
        // Compares against the middle node after sorting by x (index Count / 2, e.g. index 2 of
        // 5). At or left of it, the creature aims at the rightmost node and faces right; otherwise
        // it aims at the leftmost and faces left, so it charges across the passage.
        if (cPos.x <= nodesAsList[nodesAsList.Count / 2].GetPosition().x)
        {
            currentAttackEnd = nodesAsList[nodesAsList.Count - 1];
            movable.SetDirection(UnitDirection.RIGHT);
        }
        else
        {
            currentAttackEnd = nodesAsList[0];
            movable.SetDirection(UnitDirection.LEFT);
        }
    }

    private void Charge()
    {
        model.MoveToNode(currentAttackEnd);
        CreatureCommand cmd = model.GetCurrentCommand();
        // The end command must be set on the command MoveToNode just created, so that arrival
        // calls OnArrive and teleports.
        cmd.SetEndCommand(OnArrive);
    }

    private void Swallow(UnitModel unit)
    {
        // A unit with an enabled cooldown entry is skipped, so each unit is bitten at most once
        // per damageDelay second.
        if (attackDelays.Exists(x => x.GetModel() == unit && x.IsEnable()))
            return;

        // Suppressed or returning creatures take no bite.
        if (unit is CreatureModel)
        {
            CreatureModel cre = unit as CreatureModel;
            if (cre.state == CreatureState.SUPPRESSED)
                return;
            
            if (cre.state == CreatureState.SUPPRESSED_RETURN)
                return;
        }

        unit.TakeDamage(model, new DamageInfo(dmgType, GetDmg));
        DamageParticleEffect dmgEffect = DamageParticleEffect.Invoker(unit, dmgType, model);

        MakeSound(sound_Attack);
        MakeChewEffect(model.GetDirection());

        // A kill starts the 30 second blood window that UniqueEscape turns into repeating
        // MakeBlood calls; a survivor gets a cooldown entry instead.
        if (unit.hp <= 0)
        {
            bloodMakeTimer.StartTimer(bloodMakeTime);
        }
        else
        {
            AttackDelay delay = new AttackDelay(unit, damageDelay);
            attackDelays.Add(delay);
        }
    }

    private void OnArrive()
    {
        Teleport();
    }

    private void NodeSelection()
    {
        Sefira[] SefiraList = PlayerModel.instance.GetOpenedAreaList();
        List<PassageObjectModel> ExplodingOpenList = new List<PassageObjectModel>();
        PassageObjectModel Tmp = null;
        // Candidates are active horizontal passages in opened areas that have a map object not of
        // type HUBSHORT, excluding the creature's current passage.
        for (int j = 0; j < SefiraList.Length; j++)
        {
            foreach (PassageObjectModel passage in SefiraList[j].passageList)
            {
                if (!passage.isActivate)
                    continue;
                if (passage.GetPassageType() != PassageType.HORIZONTAL)
                    continue;
                if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
                    continue;
                if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
                    continue;
                if (passage == currentPassage)
                    continue;
                ExplodingOpenList.Add(passage);
            }
        }
        // With no candidate, exitNode and entranceNode keep their previous values.
        if (ExplodingOpenList.Count > 0)
        {
            Tmp = ExplodingOpenList[UnityEngine.Random.Range(0, ExplodingOpenList.Count)];
        }
        else { UnityEngine.Debug.Log("NodeSelction fail"); return; }
        MapNode[] nodes = Tmp.GetNodeList();
        List<MapNode> nodesAsList = new List<MapNode>(nodes);
        nodesAsList.Sort(MapNode.CompareByX);
        // Prob(50) picks which end of the chosen passage is the exit and makes the other end the
        // next entrance. SetAttackNode later aims at the end opposite the exit.
        if (Prob(50))
        {
            exitNode = nodesAsList[0];
            entranceNode = nodesAsList[nodesAsList.Count - 1];
        }
        else
        {
            exitNode = nodesAsList[nodesAsList.Count - 1];
            entranceNode = nodesAsList[0];
        }
    }

    private void Teleport()
    {
        movable.SetCurrentNode(exitNode);

        // The creature's sefira and its index string follow the area of the exit passage.
        Sefira currentSefira = SefiraManager.instance.GetSefira(exitNode.GetAttachedPassage().GetSefiraName());
        model.sefira = currentSefira;
        model.sefiraNum = currentSefira.indexString;

        SetAttackNode();

        canOpenPortal = true;
        // The near-zero delay lets the next tick's beforeChargeTimer expiry start the next charge.
        beforeChargeTimer.StartTimer(0.01f);
    }

    private void OpenPortal()
    {
        // Order matters: the entrance portal uses the current entranceNode before NodeSelection
        // replaces it, and the exit portal then uses the newly chosen exitNode.
        animScript.MakePortal(animScript.Entrance, entranceNode);
        NodeSelection();
        animScript.MakePortal(animScript.Exit, exitNode);

        MakeSound(sound_Warp);
    }

    private void MakeBlood()
    {
        GameObject eff_blood = null;
        float xPos = 0.6f;

        // Blood appears 0.6 behind the facing direction: at -0.6 when facing right and +0.6 when
        // facing left.
        if (model.GetDirection() == UnitDirection.RIGHT)
            xPos *= -1;

        eff_blood = Prefab.LoadPrefab("Effect/Creature/MagicalGirl_2/Blood/blood-myst-1");
        eff_blood.transform.position = model.GetCurrentViewPosition() + new Vector3(xPos, 0, 0);
        eff_blood.transform.localScale = new Vector3(1.5f, 1.2f, 0.1f);
        eff_blood.SetActive(true);
    }

    private void MakeViscera()
    {
        // The int Range excludes its maximum, so 3 or 4 pieces appear, each from a distinct prefab
        // index 0 to 15. The retry loop ends because at most 4 of 16 indexes get taken. All pieces
        // share one x offset from -1.5 to 0.5, mirrored when facing left.
        int viscusAmount = UnityEngine.Random.Range(3, 5);
        List<int> indexes = new List<int>();

        float xPos = UnityEngine.Random.Range(-1.5f, 0.5f);
        if (model.GetDirection() == UnitDirection.LEFT)
            xPos *= -1;

        for (int i = 0; i < viscusAmount; i++)
        {
            int index = UnityEngine.Random.Range(0, 16);
            while (indexes.Contains(index))
                index = UnityEngine.Random.Range(0, 16);

            indexes.Add(index);

            GameObject viscus = Prefab.LoadPrefab("Effect/Creature/MagicalGirl_2/Viscera/Viscus_" + index);
            viscus.transform.position = model.GetCurrentViewPosition() + new Vector3(xPos, 0, 0);

            viscus.SetActive(true);
        }
    }

    private void MakeChewEffect(UnitDirection dir)
    {
        string leftRight = "left";
        float degree = -15f;

        if (dir == UnitDirection.RIGHT)
        {
            degree *= -1f;
            leftRight = "right";
        }

        GameObject[] eff_Chew = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            eff_Chew[i] = Prefab.LoadPrefab("Effect/Creature/MagicalGirl_2/Blood/lateral-" + leftRight + "-4");
            eff_Chew[i].transform.localScale = Vector3.one;
            eff_Chew[i].transform.position = model.GetCurrentViewPosition() + new Vector3(0, 0.65f + 0.05f * i, 0.01f);
            // Rotation is degree * (i - 1): facing left gives 15, 0 and -15 degrees, facing right
            // gives -15, 0 and 15, at heights 0.65, 0.70 and 0.75.
            eff_Chew[i].transform.Rotate(0, 0, degree * (i - 1));
        }
    }

    private string GetSoundSrc(string key)
    {
        string result;
        if (model.metaInfo.soundTable.TryGetValue(key, out result))
            return result;
        // A missing key yields an empty string, which MakeSound treats as no sound and answers
        // with null.
        return string.Empty;
    }

    public void OnAnimTransEnded()
    {
        beforeChargeTimer.StartTimer(3f);
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        string result = GetSoundSrc(src);
        if (result == string.Empty)
            return null;

        // Default and Move handles are kept so they can be stopped later; every other key plays
        // once at the current position.
        switch (src)
        {
            case sound_Default:
                effects[0] = SoundEffectPlayer.Play(result, Unit.transform);
                return effects[0];

            case sound_Move:
                effects[1] = SoundEffectPlayer.Play(result, Unit.transform);
                return effects[1];

            default:
                return SoundEffectPlayer.PlayOnce(result, (Vector2)Unit.transform.position);
        }
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        // BAD passes 70 to Prob and NORM passes 50; any other state leaves r at 0.
        int r = 0;
        switch (oldState)
        {
            case CreatureFeelingState.BAD:
                r = 70;
                break;

            case CreatureFeelingState.NORM:
                r = 50;
                break;
        }

        if (Prob(r))
            model.SubQliphothCounter();
    }

    public override void ActivateQliphothCounter()
    {
        // Escapes directly, without calling the base implementation.
        Escape();
    }
}
