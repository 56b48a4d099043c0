/*
 * Switches a Ppodae creature between two animator rigs, a normal and a frenzy form, and keeps one
 * Spine optimizer module ticking for each. Awake starts in normal form. Transmute hides one rig,
 * shows the other and repoints the inherited animator field at it, so later calls such as
 * PlayDeadMotion reach the visible rig.
 */
using UnityEngine;

public class PpodaeAnim : CreatureAnimEventCalled
{
	public Animator NormalPpodae;
	public Animator FrenzyPpodae;
	public GameObject TransmuteEffect;
	public PpodaeAnimEventHandler handler;
	private SpineOptimizerModule _module1;
	private SpineOptimizerModule _module2;

	public void SetModel(UnitModel model)
    {
		_module1 = new SpineOptimizerModule(NormalPpodae.GetComponent<Spine.Unity.SkeletonRenderer>(), model, 1f);
		_module2 = new SpineOptimizerModule(FrenzyPpodae.GetComponent<Spine.Unity.SkeletonRenderer>(), model, 1f);
    }

    private void Update()
    {
		if (_module1 != null)
			_module1.Update();
		if (_module2 != null)
			_module2.Update();
    }
    public void Transmute(bool isFrenzy)
	{
		// The transform effect is switched on for both directions and is not switched off again
		// here.
		TransmuteEffect.SetActive(true);
		if (isFrenzy)
		{
			NormalPpodae.gameObject.SetActive(false);
			FrenzyPpodae.gameObject.SetActive(true);
			animator = FrenzyPpodae;
		}
		else
		{
			NormalPpodae.gameObject.SetActive(true);
			FrenzyPpodae.gameObject.SetActive(false);
			animator = NormalPpodae;
		}
		SoundEffectPlayer.PlayOnce("creature/Ppodae/Bbodae_Transform", transform.position);
	}

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        animator.SetTrigger("Dead");
    }

    protected override void Awake()
	{
		base.Awake();
		FrenzyPpodae.gameObject.SetActive(false);
		animator = NormalPpodae;
		TransmuteEffect.SetActive(false);
	}
}
