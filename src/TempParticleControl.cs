/*
 * Exposes the particle system's velocity multipliers as editable fields. Start copies the current
 * values in, and Update writes back any field that differs from the system. Changing the y
 * multiplier also rescales emission and lifetime.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class TempParticleControl : MonoBehaviour
{
    public float xMulti, yMulti, zMulit;
    [SerializeField] private float defLifeTime = 0.5f;
    public float emitRate = 0f;
    void Start()
    {
        xMulti = velModule.xMultiplier;
        yMulti = velModule.yMultiplier;
        zMulit = velModule.zMultiplier;
        emitRate = ps.emission.rateOverTimeMultiplier;
    }

    void Update()
    {
        ParticleSystem.VelocityOverLifetimeModule velocityModule = ps.velocityOverLifetime;
        if (xMulti != velModule.xMultiplier)
        {
            velocityModule.xMultiplier = xMulti;
        }
        if (yMulti != velModule.yMultiplier)
        {
            velocityModule.yMultiplier = yMulti;
            // 생성수
            ParticleSystem.EmissionModule emissionModule = ps.emission;
            // Emission is 20 per unit of y, and lifetime shrinks inversely. For example, y = 2
            // gives rate 40 and lifetime defLifeTime / 2 = 0.25.
            emissionModule.rateOverTimeMultiplier = yMulti * 20f;
            // Life Time
            ParticleSystem.MainModule main = ps.main;
            main.startLifetimeMultiplier = defLifeTime * (1f / yMulti);
        }            
        if (zMulit != velModule.zMultiplier)
        {
            velocityModule.zMultiplier = zMulit;
        }
    }

    public ParticleSystem ps
    {
        // The system is looked up on every access; RequireComponent ensures the object has one.
        get { return gameObject.GetComponent<ParticleSystem>(); }
    }

    private ParticleSystem.VelocityOverLifetimeModule velModule
    {
        get { return ps.velocityOverLifetime; }
    }

    public void Set_Y_Rate(float value)
    {
        yMulti = value;
    }
}
