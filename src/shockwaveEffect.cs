/*
 * Grows a shockwave mesh and drives its distortion shader over one timer run. Invoker spawns the
 * effect through EffectInvoker, chooses a scaled or unscaled timer, and gives the effect its own
 * copy of the material. Start applies defaults only when Invoker did not run. The timer is stepped
 * in FixedUpdate for normal lifetime or in Update for unscaled lifetime, and Update pushes the
 * timer rate into the material every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShockwaveEffect : EffectInvoker {
	public float MaximumShockwaveSize = 10.0f;
	
	public AnimationCurve shockWaveSizeCurve;
	public AnimationCurve distortionCurve;
	
	public Transform effectTransform;
	public MeshRenderer meshRenderer;

	[System.NonSerialized]
	public Timer updateTimer;
	
	private Vector3 startScale = Vector3.one;

	private bool init = false;
	EffectLifetimeType lifetimeType;

	private enum State
	{
		Pause,
		Implode,
		Explode,
	}
	private State currentState;
	
	public Material referenceMat;
	[HideInInspector]
	public Material material;
	
	const string effectSrc = "ShockwaveEffect";
	/// <summary>
	/// The owner only supplies the object name. lifeTime goes both to the invoker and to the size
	/// timer.
	/// </summary>
	public static ShockwaveEffect Invoker(Vector3 position, UnitModel owner, float lifeTime, float maxSize, EffectLifetimeType lifetimeType = EffectLifetimeType.NORMAL) {
		EffectInvoker effectInvoker = EffectInvoker.Invoker(effectSrc, position, lifeTime, lifetimeType == EffectLifetimeType.UNSCALED);
		effectInvoker.gameObject.name = string.Format("Shockwave [owner:{0}]", owner.GetUnitName());

		ShockwaveEffect shockWaveEffect = effectInvoker as ShockwaveEffect;

		if(lifetimeType == EffectLifetimeType.UNSCALED)
			shockWaveEffect.updateTimer = new UnscaledTimer();
		else
			shockWaveEffect.updateTimer = new Timer();

		shockWaveEffect.lifetimeType = lifetimeType;
		
		shockWaveEffect.updateTimer.StartTimer(lifeTime);
		shockWaveEffect.MaximumShockwaveSize = maxSize;

		shockWaveEffect.startScale = shockWaveEffect.effectTransform.localScale;

		shockWaveEffect.init = true;

		// A per-effect copy keeps this shockwave's shader values out of the shared reference
		// material.
		shockWaveEffect.material = Instantiate(shockWaveEffect.referenceMat);

		shockWaveEffect.material.SetFloat("_DistortionStrength", 0);
		shockWaveEffect.material.SetFloat("_StrengthAlpha", 1);
		shockWaveEffect.meshRenderer.material = shockWaveEffect.material;

		return shockWaveEffect;
	}

	void Start() {
		// This runs when the effect was placed without Invoker: a half-second run that grows to
		// size 3.
		if(init == false) {
			lifetimeType = EffectLifetimeType.NORMAL;
			updateTimer = new Timer();
			MaximumShockwaveSize = 3;

			startScale = effectTransform.localScale;
			material = Instantiate(referenceMat);
			material.SetFloat("_DistortionStrength", 0);
			material.SetFloat("_StrengthAlpha", 1);
			meshRenderer.material = material;
			updateTimer.StartTimer(0.5f);
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if(material != null) {
			Destroy(material);
		}
	}

	void FixedUpdate()
    {
		if(lifetimeType == EffectLifetimeType.NORMAL && updateTimer.started)
		{
			UpdateTimer();
		}
    }

    protected override void Update()
    {
        base.Update();

		if(lifetimeType == EffectLifetimeType.UNSCALED && updateTimer.started)
		{
			UpdateTimer();
		}

		UpdateMaterial(updateTimer.Rate);
	}

    void UpdateTimer() {
		if(updateTimer.started)
		{
			//Base shockwave expansion
			float newSize = MaximumShockwaveSize * shockWaveSizeCurve.Evaluate(updateTimer.Rate);
			
			// When RunTimer returns true the run is treated as finished, so the final scale is
			// exactly the maximum size.
			if(updateTimer.RunTimer()) {
				newSize = MaximumShockwaveSize;
			}
			// z is left unchanged: with startScale (1,1,1), a curve value of 0.5 and a maximum of
			// 10, the scale becomes (5,5,1).
			effectTransform.localScale = new Vector3(startScale.x * newSize, startScale.y * newSize, startScale.z);
		}
	}

	void UpdateMaterial(float rate)
	{
		//Distort Invoking Code
		material.SetFloat("_DistortionStrength", distortionCurve.Evaluate(rate));

		//Flash Invoking Code
		float t = Mathf.Min(1, rate*4);
		material.SetColor("_MainColor", Color.white*(1-t) + Color.black*t);
	}
}
