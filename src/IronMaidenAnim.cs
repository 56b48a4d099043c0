/*
 * Plays the IronMaiden energy cycle. StartGeneratingEnergy remembers the agent's animation root,
 * fires Start and raises the side part renderers, and CompleteGenerating fires End and lowers them
 * again. Awake wires the event handler to hiding the agent and spawning blood, clean and mist
 * effects. Each effect is parented to this creature and placed just above it. The Spine optimizer
 * exists only after SetModel; until then Update does nothing.
 */
using UnityEngine;
using Spine.Unity.Modules;
using Spine.Unity;

public class IronMaidenAnim : CreatureAnimScript {
    public IronMaidenAnimEventHandler _animEventHandler;
    
    public SkeletonPartsRenderer left;
    public SkeletonPartsRenderer right;
    /// <summary>
    /// Holds only the most recent agent. It is kept after CompleteGenerating, so a later HideAgent
    /// event acts on the same object until StartGeneratingEnergy replaces it.
    /// </summary>
    GameObject curAgentObj;
    
    private Object _effectPrefab;
    private Object _cleanEffectPrefab;
    private Object _mystEffectPrefab;
    
    private const string _SOUNDS_SRC = "creature/IronMaiden/Iron_";

    private SpineOptimizerModule _module;
    public void SetModel(UnitModel model) {
        _module = new SpineOptimizerModule(
            animator.GetComponent<SkeletonRenderer>(),
            model,
            1.0f
        );
    }
    
    private void Update() {
        _module?.Update();
    }
    
    public void StartGeneratingEnergy(AgentUnit a) {
        curAgentObj = a.animRoot.gameObject;
        animator.SetTrigger("Start");
        left.MeshRenderer.sortingOrder = 0;    //raise order by 1
        right.MeshRenderer.sortingOrder = 0;   
        SoundEffectPlayer.PlayOnce(_SOUNDS_SRC + "Start", transform.position);
    }

    public void UpdateGeneratingLevel(int level) {
        animator.SetInteger("UpdateStatus", level);   
    }

    public void CompleteGenerating() {
        animator.SetTrigger("End");
        SoundEffectPlayer.PlayOnce(_SOUNDS_SRC + "End", transform.position);
        left.MeshRenderer.sortingOrder = -1;  //reset order to -1
        right.MeshRenderer.sortingOrder = -1;
    }
    
    public void PlayGenerateSound() {
        SoundEffectPlayer.PlayOnce(_SOUNDS_SRC + "Generate", transform.position);
    }

    protected override void Awake () {
        
        _animEventHandler.SetHideAgentEvent (LockAgent);
        _animEventHandler.SetMakeEffectEvent (MakeEffect);
        _animEventHandler.SetMakeCleanEffectEvent (MakeCleanEffect);
        _animEventHandler.SetMystEffectEvent(MakeMystEffect);
        
        _effectPrefab = Resources.Load ("Prefabs/Effect/Creature/IronMaiden/IronMaidenBloodEffect");
        _cleanEffectPrefab = Resources.Load ("Prefabs/Effect/Creature/IronMaiden/IronMaidenCleanEffect");
        _mystEffectPrefab = Resources.Load("Prefabs/Effect/Creature/IronMaiden/IronMaidenBloodMystEffect");
    }
    void LockAgent() {
        // No agent has been assigned if this event fires before StartGeneratingEnergy, so the null
        // case is skipped.
        if (curAgentObj != null)
        {
            curAgentObj.SetActive(false);
        }
    }

    void MakeEffect() {
        var effect = Instantiate(_effectPrefab, transform) as GameObject;
        effect.transform.position = positionFix();
    }
    
    void MakeCleanEffect() {
        Object obj = Instantiate (_cleanEffectPrefab, transform);
        (obj as GameObject).transform.position = positionFix ();
    }
    
    void MakeMystEffect() {
        Object obj = Instantiate (_mystEffectPrefab, transform);
        (obj as GameObject).transform.position = positionFix ();
        SoundEffectPlayer.PlayOnce ("creature/IronMaiden/Iron_Gas", transform.position);
    }
    
    UnityEngine.Vector3 positionFix()
    {
        // Effects sit 0.6 above the creature's pivot: a creature at (2, 1, 0) gives (2, 1.6, 0).
        var posFix = transform.position;
        posFix.y += 0.6f;

        return posFix;
    }
}
