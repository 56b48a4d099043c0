/*
 * Drives the Snow Queen's kiss and duel animations and a snow particle effect whose sideways speed
 * follows the kiss stage. SetScript must run first: it stores the script, sets particle level 0
 * and builds the optimizer module that Update advances. SetAnim raises bools on the main animator
 * and SetDualFilerAnim on the door animator; animation events 1 to 5 clear the matching bool
 * before calling the script.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class SnowQueenAnim : CreatureAnimEventCalled
{
    public SpriteRenderer[] ices;
    public Animator door;

    SnowQueen _script;

    public ParticleSystem _snowStromParticle;
    public GameObject freezeEnergyUI;

    int _currentParticleLevel = 0;

    SpineOptimizerModule _module;

    public void SetScript(SnowQueen sc)
    {
        _script = sc;
        SetSnowParticleLevel(0);
        _module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), _script.model);
    }

    private void Update()
    {
        if(_module != null)
        {
            _module.Update();
        }
    }

    public override void OnCalled(int i)
    {
        switch(i)
        {
            case 1:
                animator.SetBool("Kiss1", false);
                _script.BufAgent();
                SetSnowParticleLevel(1);
                break;
            case 2:
                animator.SetBool("Kiss2", false);
                _script.FreezingAgent();
                SetSnowParticleLevel(2);
                break;
            case 3:
                animator.SetBool("Kiss3", false);
                SetSnowParticleLevel(0);
                break;
            case 4:
                door.SetBool("DualStart", false);
                _script.SetDualSound(true);
                break;
            case 5:
                door.SetBool("DualEnd", false);
                _script.DualResult();
                break;
            case 6:
                _script.KillTwoAgents();
                break;
        }
    }

    /// <param name="idx">해당 object의 index</param>
    /// <param name="state">얼음 생성 상태</param>
    public void ActiveIce(int idx, bool state,  Sprite hair = null, Sprite rear = null)
    {
        // Slot 3 is handled apart: its child renderer takes the hair sprite and the slot is shown
        // or hidden by state.
        if(idx == 3)
        {
            ices[idx].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hair;            
            ices[idx].gameObject.SetActive(state);
            return;
        }

        if(state)
        {
            // For slots 0 to 2, activation fills the first inactive one starting at idx and
            // wrapping, e.g. idx 2 checks 2, 0, 1; if all are active nothing changes, and state
            // false does nothing.
            for(int i = 0; i< 3; i++)
            {
                int nowIdx = (idx + i) % 3;
                if(!ices[nowIdx].gameObject.active)
                {
                    ices[nowIdx].gameObject.SetActive(state);
                    return;
                }
            }
        }     
    }

    public void SetAnim(string name)
    {
        animator.SetBool(name, true);
    }

    public void SetDualFilerAnim(string name)
    {
        door.SetBool(name, true);
    }

    public void SetSnowParticleLevel(int level)
    {
        _currentParticleLevel = level;
        // Each level adds -3 to the x velocity multiplier, so levels 0, 1, 2 give 0, -3, -6.
        int i = 3 * level;
        i *= -1;
        // Unity particle modules are structs that write through to the system, so setting the
        // copy's multiplier takes effect.
        ParticleSystem.VelocityOverLifetimeModule v = _snowStromParticle.velocityOverLifetime;
        v.xMultiplier = i;
    }
}
