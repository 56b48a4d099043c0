/*
 * Wraps the GalaxyBoy animator. SetScript routes the animation event to OnCalled, which clears the
 * GiveStone trigger and asks the script for the buff, and it builds the Spine optimizer that
 * Update ticks.
 */
using UnityEngine;
using Spine.Unity;

public class GalaxyBoyAnim : CreatureAnimScript {
    private GalaxyBoy script;
    
    public Sprite bufSprite;
    public AnimatorEventHandler eventHandler;
    
    private SpineOptimizerModule _module;
    public void SetScript(GalaxyBoy script) {
        this.script = script;
        eventHandler.SetAnimEvent(OnCalled);
        _module = new SpineOptimizerModule(
            animator.GetComponent<SkeletonRenderer>(),
            script.model,
            1.0f
        );
    }
    
    private void Update() {
        _module?.Update();
    }
    
    public void SetCryState(bool cry) {
        animator.SetBool("Cry", cry);
    }
    
    public bool IsDefaultState() {
        // Counts as default only when the creature is not crying and the animator's IsDefault flag
        // is set.
        return !animator.GetBool("Cry") && animator.GetBool("IsDefault");
    }

    public void GiveStone() {
        animator.SetTrigger("GiveStone");
    }

    public void OnCalled(int i) {
        animator.ResetTrigger("GiveStone");
        script.GiveBuf();
    }
}
