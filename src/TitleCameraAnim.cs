/*
 * Plays a repeating shock-wave camera effect on the title screen and picks random variations for
 * an animator. OnEnable turns the effect off and arms a timer with a random interval from
 * _effectFreq. Each time that timer fires, Update starts the effect and re-arms the timer. While
 * the lifetime timer is running, the effect strength is eased across _effectRange, and the effect
 * is switched off when that timer ends.
 */
using UnityEngine;

public class TitleCameraAnim : MonoBehaviour
{
    public Animator animator;
    public CameraFilterPack_Distortion_ShockWaveManual shockWave;

    /// <summary>
    /// Strength runs from 0 at the start of a burst to 0.8 at its end; for example, rate 0.5 gives
    /// 0.4.
    /// </summary>
    private static MinMax _effectRange = new MinMax(0f, 0.8f);

    public MinMax _effectFreq;

    private UnscaledTimer _effectTimer = new UnscaledTimer();
    private UnscaledTimer _effectLifetimeTimer = new UnscaledTimer();
    public float _effectLifetime = 2.0f;
    

    // Use this for initialization
    void Start ()
	{
		
	}

    public void OnEnable()
    {
        shockWave.enabled = false;
        _effectTimer.StartTimer(_effectFreq.GetRandomFloat());
    }

    // Update is called once per frame
    void Update () {
        if (_effectTimer.RunTimer())
        {
            StartEffect();
            // The timer is re-armed with a fresh random interval, so gaps between bursts vary, and
            // a new burst can restart one still running.
            _effectTimer.StartTimer(_effectFreq.GetRandomFloat());
        }

        if (_effectLifetimeTimer.started)
        {
            float rate = _effectLifetimeTimer.Rate;
            float value = _effectRange.GetLerp(rate);

            shockWave.Value = value;

            if (_effectLifetimeTimer.RunTimer())
            {
                shockWave.enabled = false;
            }
        }
    }

    void StartEffect()
    {
        _effectLifetimeTimer.StartTimer(_effectLifetime);
        shockWave.enabled = true;
    }

    /// <summary>
    /// A roll of 0.2 or below sets Type 2 (20%), above 0.2 up to 0.5 sets Type 1 (30%), and
    /// anything higher returns, leaving the animator's Type untouched.
    /// </summary>
    void OnNormalEnd()
    {
        float rate = UnityEngine.Random.value;
        int type = 0;
        if (rate <= 0.2f)
        {
            type = 2;
        }
        else if(rate <= 0.5f)
        {
            type = 1;
        }
        else
        {
            return;
        }

        if (type != 0)
        {
            animator.SetInteger("Type", type);
        }
    }
}
