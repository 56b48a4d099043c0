/*
 * Heals the buffed agent by a tenth of max HP every second for eight seconds, and kills them with
 * a special dead scene as soon as their work becomes cancellable while not invincible. The death
 * animation's event spawns the dead-scene effect, destroys the buff and plays the death sound; the
 * head effect is removed on death or destroy.
 */
using UnityEngine;
public class FairyBuf : UnitBuf
{
    private const string _sound_dead = "creature/Fairy/Fairy_Dead";
    private const float _bufRemainTime = 8f;
    private const float _healTickTime = 1f;
    private const float _healRatio = 0.1f;

    private Timer healTickTimer = new Timer();
    private AgentModel agent;
    private GameObject effect;
    private Fairy script;
    public FairyBuf(Fairy script)
    {
        remainTime = _bufRemainTime;
        this.script = script;
    }

    public override void Init(UnitModel model)
    {
        base.Init(model);
        agent = model as AgentModel;
        // Started here, so the first heal comes one tick after the buff is attached.
        healTickTimer.StartTimer(_healTickTime);
        effect = agent.MakeCreatureEffectHead(script.model, false);
    }

    public override void FixedUpdate()
    {
        // Returns before any heal or kill check, so a dead agent is never killed again.
        if (agent != null && agent.IsDead())
        {
            return;
        }

        base.FixedUpdate();

        //heal
        if (healTickTimer.RunTimer())
        {
            // For example, 80 max HP regains 8 HP per tick.
            agent.RecoverHP(agent.maxHp * _healRatio);
            healTickTimer.StartTimer(_healTickTime);
        }

        //check 
        if (agent.canCancelCurrentWork == true && !agent.invincible)
        {
            // The anim event is set before Die so the death animation can call OnAnimCalled.
            agent.SetSpecialDeadScene(WorkerSpine.AnimatorName.FairyAgentDead, false, true);
            agent.GetUnit().animEventHandler.SetAnimEvent(OnAnimCalled);
            agent.Die();
        }
    }

    public override void OnUnitDie()
    {
        base.OnUnitDie();
        DestroyEffect();
    }

    public override void Destroy()
    {
        DestroyEffect();
        base.Destroy();
    }

    private void DestroyEffect()
    {
        if (effect != null)
        {

            GameObject.Destroy(effect);
            effect = null;
        }

    }

    private void OnAnimCalled(int i)
    {
        //animator의 animEvent hit 시에 호출해야함

        if (agent == null)
        {
            return;
        }

        if (!agent.GetUnit().isActiveAndEnabled)
        {
            return;
        }

        if (agent.GetMovableNode() == null)
        {
            return;
        }

        float signRatio = 1f;
        float currentScale = agent.GetMovableNode().currentScale;

        // Direction 0 mirrors the effect; scale 0.8 facing 0 gives (-0.8, 0.8, 0.8).
        if (agent.GetMovableNode().GetDirection() == 0)
        {
            signRatio = -1;
        }

        //죽는 이펙트 설정
        GameObject deadScene = Prefab.LoadPrefab("Effect/Creature/Fairy/FairyDeadSceneEffect");
        deadScene.transform.SetParent(agent.GetUnit().transform);
        deadScene.transform.localPosition = Vector3.zero;
        deadScene.transform.localScale = new Vector3(signRatio, 1, 1) * currentScale;
        deadScene.transform.localRotation = Quaternion.identity;

        //자신도 파괴
        Destroy();
        // Plays at the agent unit's position, which is still read after the buff is destroyed.
        SoundEffectPlayer.PlayOnce(FairyBuf._sound_dead, agent.GetUnit().transform.position);
    }
}
