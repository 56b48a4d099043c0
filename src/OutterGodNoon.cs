/*
 * A Noon ordeal creature whose behaviour is driven by its animation. The animation script is bound
 * in OnInit or, failing that, in OnViewInit, and animation events call SetFallingPos and
 * GiveAttackDmg. A cast timer restarts after a downward attack or after lowering a creature's
 * Qliphoth counter, and when it elapses on a fixed update it triggers StartCasting. Damage reaches
 * agents and officers in the creature's sefira who stand on its passage within a horizontal range.
 * Workers killed by a downward attack burst into gut effects and have their view hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OutterGodNoon : OutterGodOrdealCreature
{
    /// <summary>
    /// Duration passed to the cast timer after each downward attack or Qliphoth decrease.
    /// </summary>
    readonly float _castCoolTime = 30;

    private OutterGodNoonAnim _anim = null;
    private Timer _castTimer = new Timer();
    
    private MapNode _ceiling;
    private MapNode _floor;
    
    public override void OnInit()
    {
        base.OnInit();

        if(model == null || model.Unit == null || model.Unit.animTarget == null)
        {
            return;
        }
        
        _anim = (OutterGodNoonAnim)model.Unit.animTarget;
        _anim.SetScript(this);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);

        // Binds here only when OnInit found no animation target.
        if(_anim == null)
        {
            _anim = (OutterGodNoonAnim)unit.animTarget;
            _anim.SetScript(this);
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        // The base update is not called, so this method only checks the cast timer.
        if (_castTimer.RunTimer())
        {
            _anim.StartCasting();
        }
    }

    /// <summary>
    /// Reactivates the creature's view object before placing the gate at the given height.
    /// </summary>
    public void SetFallingPos(float height)   //Animation event
    {
        model.Unit.gameObject.SetActive(true);
        _anim.SetGate(height);
    }

    public void GiveAttackDmg(RwbpType dmgType, float range, int dmgAmount,  bool isDownAtk = false)     //Animation event
    {
        // The range scales with the view's x scale: a range of 3 on a unit scaled 1.5 covers 4.5
        // to either side.
        range *= model.Unit.transform.localScale.x;

        foreach (AgentModel agent in model.sefira.agentList)
        {
            if (agent.IsDead()) { continue; }
            PassageObjectModel agentPassage = agent.GetMovableNode().GetPassage();
            // Targets must share the creature's passage and be within range horizontally; vertical
            // offset is ignored.
            if (agentPassage == currentPassage)
            {
                Vector3 agentPos = agent.GetCurrentViewPosition();
                if (Mathf.Abs(agentPos.x - model.GetCurrentViewPosition().x) <= range)
                {
                    agent.TakeDamage(model, new DamageInfo(dmgType, (float)dmgAmount));
                    DamageParticleEffect effect = DamageParticleEffect.Invoker(agent, dmgType, model);
                    // Only kills made by a downward attack produce the explosion, at size 2.
                    if (agent.IsDead())
                    {
                        if (isDownAtk) { MakeExplodeEffect(agent, 2f); }
                    }
                }
            }
        }

        foreach (OfficerModel officer in model.sefira.officerList)
        {
            if (officer.IsDead()) { continue; }
            PassageObjectModel officerPassage = officer.GetMovableNode().GetPassage();
            if (officerPassage == currentPassage)
            {
                Vector3 officerPos = officer.GetCurrentViewPosition();
                if (Mathf.Abs(officerPos.x - model.GetCurrentViewPosition().x) <= range)
                {
                    officer.TakeDamage(model, new DamageInfo(dmgType, (float)dmgAmount));
                    DamageParticleEffect effect = DamageParticleEffect.Invoker(officer, dmgType, model);
                    if (officer.IsDead())
                    {
                        if (isDownAtk) { MakeExplodeEffect(officer, 2f); }
                    }
                }
            }
        }

        // For downward attacks, the cast cooldown restarts after all damage is dealt.
        if (isDownAtk) { _castTimer.StartTimer(_castCoolTime); }
    }

    public void DecreaseCreaturesQliphothCounter()
    {
        Sefira sefira = model.sefira;
        List<CreatureModel> creatures = sefira.creatureList;
        // Picks one creature of this sefira uniformly at random.
        CreatureModel target = creatures[UnityEngine.Random.Range(0, creatures.Count)];
        target.SubQliphothCounter();

        _castTimer.StartTimer(_castCoolTime);
    }

    public void MakeExplodeEffect(WorkerModel target, float size)
    {
        ExplodeGutEffect effect = null;
        WorkerUnit unit = target.GetWorkerUnit();

        if (unit == null) { return; }

        // MakeEffects fills effect through ref, and the settings apply only when it returns true.
        // The particle count is 3–8, because the integer Random.Range excludes its maximum.
        if (ExplodeGutManager.instance.MakeEffects(unit.gameObject.transform.position, ref effect))
        {
            effect.particleCount = UnityEngine.Random.Range(3, 9);
            effect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            float top = 0f;
            float bottom = 0f;
            effect.SetEffectSize(size);
            effect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
            if (target.GetMovableNode().GetPassage() != null)
            {
                target.GetMovableNode().GetPassage().GetVerticalRange(ref top, ref bottom);
                effect.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }
        // The worker's view is hidden whether or not an effect was made.
        unit.gameObject.SetActive(false);
    }
}
