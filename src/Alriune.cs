/*
 * Runs an escaping creature that hops between passages. Escape and ActivateQliphothCounter call
 * CastTeleport, which picks a destination node, spawns curtain effects and starts a 5-second
 * teleport timer. Each frame UniqueEscape advances whichever timer is active. Teleport moves the
 * model and starts a 30-second cooldown; if workers are encountered during that cooldown, a
 * 15-second cast starts, and its end, ActivateSkill, deals white damage in the passage and casts
 * the next teleport. If the cooldown runs out with no workers encountered, Alriune teleports again
 * without attacking, and ParamInit clears every timer, the target and the casting sound on
 * suppression or return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Alriune : CreatureBase
{
    /// <summary>
    /// Prefab path loaded twice per teleport, once at the departure point and once at the
    /// destination.
    /// </summary>
    public const string curtainAnim = "Effect/Creature/Alriune/AlriuneCurtain";

    /// <summary>
    /// Percent chance, passed to Prob, of lowering the qliphoth counter when the work cooldown ends
    /// after a GOOD result; the BAD value below is the same 70.
    /// </summary>
    private const int escapeProbGood = 70;
    private const int escapeProbBad = 70;
    /// <summary>
    /// Evaluated on every read, so each worker hit in ActivateSkill gets its own roll; Unity's
    /// float Random.Range includes both ends, giving 50 to 70.
    /// </summary>
    private static float whiteDmg => UnityEngine.Random.Range(whiteDmgMin, whiteDmgMax);
    private const float whiteDmgMin = 50f;
    private const float whiteDmgMax = 70f;
    /// <summary>
    /// Seconds of casting between workers being encountered and ActivateSkill firing.
    /// </summary>
    public const float skillDelay = 15f;
    /// <summary>
    /// While started, UniqueEscape advances the cast animation instead of the cooldown.
    /// </summary>
    private Timer skillTimer = new Timer();
    /// <summary>
    /// Seconds after a teleport before Alriune, having met no workers, teleports again.
    /// </summary>
    private const float skillCoolTime = 30f;
    private Timer skillCoolTimer = new Timer();
    /// <summary>
    /// Seconds between CastTeleport choosing a destination and Teleport moving the model there.
    /// </summary>
    private const float teleportDelay = 5f;
    private Timer teleportTimer = new Timer();
    /// <summary>
    /// Casting sound started along with the skill timer; kept so ActivateSkill and ParamInit can
    /// stop it.
    /// </summary>
    SoundEffectPlayer castingSound;
    /// <summary>
    /// Destination chosen by CastTeleport and consumed by Teleport; while null, Teleport moves
    /// nothing.
    /// </summary>
    MapNode targetNode;

    public AlriuneAnim animScript
    {
        get
        {
            // Cached on first read from the unit's animTarget; if the cast to AlriuneAnim fails,
            // the field stays null and the cast is retried on the next read.
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as AlriuneAnim;
            }
            return _animScript;
        }
    }
    AlriuneAnim _animScript;


    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
    }

    public override void ParamInit()
    {
        // With all three timers stopped, UniqueEscape has nothing to advance until CastTeleport or
        // Teleport starts one again.
        skillTimer.StopTimer();
        skillCoolTimer.StopTimer();
        teleportTimer.StopTimer();

        animScript.ResetPetals();

        targetNode = null;
        if (castingSound != null)
        {
            castingSound.Stop();
            castingSound = null;
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
    }

    public override void Escape()
    {
        // The teleport is cast straight away, so the first hop happens teleportDelay seconds after
        // escaping.
        model.Escape();
        CastTeleport();
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();

        model.CheckNearWorkerEncounting();

        // A pending teleport blocks both casting and cooldown; nothing else runs until it elapses.
        if (teleportTimer.started)
        {
            if (teleportTimer.RunTimer())
            {
                Teleport();
            }
            return;
        }
        if (!skillTimer.started)
        {
            // With neither the skill timer nor the cooldown started, this frame does nothing.
            if (skillCoolTimer.started)
            {
                // Encountering any worker starts the cast, and the cooldown is not advanced on
                // that frame.
                if (model.GetNearWorkerEncounted().Count > 0)
                {
                    skillTimer.StartTimer(skillDelay);
                    castingSound = MakeSoundByKey("Timer");
                }
                else
                {
                    // The cooldown advances only while no workers are encountered; when it expires
                    // Alriune relocates without attacking.
                    if (skillCoolTimer.RunTimer())
                    {
                        CastTeleport();
                    }
                }
                return;
            }
        }
        else
        {
            // Cast in progress: the petal animation advances every frame until the skill timer
            // elapses.
            animScript.ProgressCasting();
            if (skillTimer.RunTimer())
            {
                ActivateSkill();
            }
        }
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);
        // Only GOOD and BAD set a chance; any other feeling state leaves escapeProb at 0.
        int escapeProb = 0;
        switch (oldState)
        {
            case CreatureFeelingState.GOOD:
                escapeProb = escapeProbGood;
                break;
            case CreatureFeelingState.BAD:
                escapeProb = escapeProbBad;
                break;
        }

        if (Prob(escapeProb))
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();

        ParamInit();
    }

    public override void OnReturn()
    {
        base.OnReturn();

        ParamInit();
        // Only returning resets the qliphoth counter; suppression leaves it as it is.
        model.ResetQliphothCounter();
    }

    void ActivateSkill()
    {
        // Only workers sharing Alriune's current passage are hit; without a passage the method
        // returns before any damage, sound stop, petal reset or new teleport.
        PassageObjectModel hostedPassage = model.GetMovableNode().GetPassage();
        // Targets are collected first, skipping non-workers and the dead, before any damage is
        // dealt.
        List<WorkerModel> damageTargets = new List<WorkerModel>();
        if (hostedPassage == null) 
        {
            return;
        }
        foreach (MovableObjectNode node in hostedPassage.GetEnteredTargets(movable))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker == null)
            {
                continue;
            }

            if (worker.IsDead())
            {
                continue;
            }
            damageTargets.Add(worker);
        }

        foreach (WorkerModel worker in damageTargets)
        {

            // Officers get the officer aura buf before the hit; afterwards a surviving officer has
            // the ALRIUNE_AURA buf removed again.
            if (worker is OfficerModel)
            {
                worker.AddUnitBuf(new AlriuneAuraBufOfficer());
            }
            worker.TakeDamage(model, new DamageInfo(RwbpType.W, whiteDmg));
            DamageParticleEffect.Invoker(worker, RwbpType.W, model);

            WorkerUnit workerUnit = worker.GetWorkerUnit();
            if (workerUnit != null)
            {
                MakeSoundByKey("Damage", workerUnit.transform);
                var hit = Prefab.LoadPrefab("Effect/Creature/Alriune/AlriuneHit");
                var pos = workerUnit.transform.position;
                // The hit effect sits half a unit above the worker's position.
                hit.transform.position = new Vector3(pos.x, pos.y + 0.5f, pos.z);
                hit.transform.localScale = Vector3.one;
            }


            // Checked after the damage, so it catches agents who are in panic once this hit has
            // landed.
            if (worker is AgentModel && worker.IsPanic())
            {
                worker.AddUnitBuf(new AlriuneAuraBuf());
            }
            else if (worker is OfficerModel && !worker.IsDead())
            {
                worker.RemoveUnitBuf(worker.GetUnitBufByType(UnitBufType.ALRIUNE_AURA));
            }
        }
        // The cast is over: the casting sound stops, the petals reset and the next teleport is
        // scheduled.
        if (castingSound != null)
        {
            castingSound.Stop();
            castingSound = null;
        }
        animScript.ResetPetals();
        CastTeleport();
    }

    void CastTeleport()
    {
        List<PassageObjectModel> potentialPassages = new List<PassageObjectModel>(GetTeleportTargets());
        // The timer starts before any destination is checked, so it runs even when no target is
        // found.
        teleportTimer.StartTimer(teleportDelay);
        Debug.Log("target passages : " + potentialPassages.Count);
        if(potentialPassages.Count > 0)
        {
            PassageObjectModel passage = potentialPassages[UnityEngine.Random.Range(0, potentialPassages.Count)];
            
            targetNode = null;
            List<MapNode> nodes = new List<MapNode>(passage.GetNodeList());
            // Sorting by X and taking index Count/2 lands near the passage middle; 5 nodes give
            // index 2, and 4 nodes give index 2 as well.
            nodes.Sort(MapNode.CompareByX);
            Debug.Log("target nodes : " + nodes.Count );
            if (nodes.Count > 0)
            {
                targetNode = nodes[nodes.Count / 2];
            }
            if (targetNode == null)
            {
                return;
            }
        }
        else
        {
            return;
        }
        // Curtains spawn only once a valid targetNode exists; both are scaled to Alriune's current
        // node scale and given a destroyTime of 10.
        animScript.PlayEscapeMotion();
        
        var curtainStart = Prefab.LoadPrefab(curtainAnim);
        var anim1 = curtainStart.GetComponent<Animator>();
        anim1.SetBool("Dead", true);
        curtainStart.transform.localPosition = model.GetCurrentViewPosition() + new Vector3(0f, 0, 0);
        curtainStart.transform.localScale = new Vector3(1, 1, 1) * model.GetMovableNode().currentScale;
        var destroyer1 = curtainStart.AddComponent<AutoDestroyer>();
        destroyer1.destroyTime = 10f;

        var curtainEnd = Prefab.LoadPrefab(curtainAnim);
        var anim2 = curtainEnd.GetComponent<Animator>();
        anim2.SetBool("Dead", true);
        curtainEnd.transform.localPosition = targetNode.GetPosition() + new Vector3(0f, 0, 0);
        curtainEnd.transform.localScale = new Vector3(1, 1, 1) * model.GetMovableNode().currentScale;
        var destroyer2 = curtainEnd.AddComponent<AutoDestroyer>();
        destroyer2.destroyTime = 10f;
    }

    List<PassageObjectModel> GetTeleportTargets()
    {
        // Candidates come from every opened area, so an empty result means CastTeleport returns
        // without spawning curtains.
        List<Sefira> availableSefiras = new List<Sefira>(PlayerModel.instance.GetOpenedAreaList());
        List<PassageObjectModel> potentialPassages = new List<PassageObjectModel>();
        foreach (Sefira sefira in availableSefiras)
        {
            List<PassageObjectModel> passagesInSefira = new List<PassageObjectModel>(GetPassages(sefira));
            if (passagesInSefira.Count > 0)
            {
                potentialPassages.AddRange(passagesInSefira);
            }
        }
        return potentialPassages;
    }

    List<PassageObjectModel> GetPassages(Sefira sefira)
    {
        // A passage qualifies only if it is active, not VERTICAL, HUB or DEPARTMENT, not Alriune's
        // current passage, and backed by a map object whose type is not HUBSHORT.
        List<PassageObjectModel> result = new List<PassageObjectModel>();
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            if (!passage.isActivate)
            {
                continue;
            }
            if (passage.type == PassageType.VERTICAL)
            {
                continue;
            }
            if (passage.type == PassageType.HUB)
            {
                continue;
            }
            if (passage.type == PassageType.DEPARTMENT)
            {
                continue;
            }
            if (passage == movable.currentPassage)
            {
                continue;
            }
            if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
            {
                continue;
            }
            if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
            {
                continue;
            }

            result.Add(passage);
        }
        return result;
    }

    void Teleport()
    {
        // Without a target, the elapsed timer is only logged and no cooldown is started.
        if (targetNode == null)
        {
            Debug.Log("teleport to null");
            return;
        }
        model.SetCurrentNode(targetNode);
        // The sefira is taken from the passage that owns the new node, so the model's area follows
        // the jump.
        Sefira nextSefira = SefiraManager.instance.GetSefira(targetNode.GetAttachedPassage().GetSefiraName());
        model.sefira = nextSefira;
        model.sefiraNum = nextSefira.indexString;
        // Starting the cooldown is what lets UniqueEscape begin watching for workers.
        skillCoolTimer.StartTimer(skillCoolTime);
    }

    /// <summary>
    /// Looks the key up in the creature's sound table and plays it on the unit's transform; a
    /// missing key or failed play is logged and yields null.
    /// </summary>
    public SoundEffectPlayer MakeSoundByKey(string key)
    {
        string soundName;
        SoundEffectPlayer sound = null;
        if (model.metaInfo.soundTable.TryGetValue(key, out soundName))
        {
            sound = SoundEffectPlayer.Play(soundName, Unit.transform);
        }
        if (sound == null)
        {
            Debug.Log("Error in finidng sound " + key);
        }
        return sound;
    }
    /// <summary>
    /// One-shot variant placed at t's x and y, with z taken from the main camera.
    /// </summary>
    public SoundEffectPlayer MakeSoundByKey(string key, Vector3 t)
    {
        Debug.Log(key);
        string soundName;
        SoundEffectPlayer sound = null;
        if (model.metaInfo.soundTable.TryGetValue(key, out soundName))
        {
            sound = SoundEffectPlayer.PlayOnce(soundName, Unit.transform.position);
            sound.transform.position = t;
            sound.transform.position = new Vector3(t.x, t.y, Camera.main.transform.position.z);
        }
        if (sound == null)
        {
            Debug.Log("Error in finidng sound " + key);
        }
        return sound;
    }
    /// <summary>
    /// One-shot variant placed at attach's current x and y, with z taken from the main camera.
    /// </summary>
    public SoundEffectPlayer MakeSoundByKey(string key, Transform attach)
    {
        Debug.Log(key);
        string soundName;
        SoundEffectPlayer sound = null;
        if (model.metaInfo.soundTable.TryGetValue(key, out soundName))
        {
            sound = SoundEffectPlayer.PlayOnce(soundName, Unit.transform.position);
            var pos = attach.transform.position;
            sound.transform.position = new Vector3(pos.x, pos.y, Camera.main.transform.position.z);
        }
        if (sound == null)
        {
            Debug.Log("Error in finidng sound " + key);
        }
        return sound;
    }
}
