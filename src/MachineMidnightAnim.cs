/*
 * Bridges the animation events of a laser-firing creature to its MachineMidnight script, two laser
 * objects and two looping sounds. SetScript must run first: it hands the script to both lasers and
 * registers OnCalled with the animator event handler. Codes below 100 drive the attack cycle: 0
 * starts the attack, enables laser damage and starts the loops, 1 ends rotation and destroys the
 * loops, and 2 closes the lasers. Codes of 100 and above are sound cues. Suppression stops the
 * loops, triggers Dead and closes the lasers, while Restart reactivates the laser objects and
 * triggers Reset.
 */
using UnityEngine;

public class MachineMidnightAnim : CreatureAnimEventCalled
{
    public static class SoundKey
    {
        public const string soundPrefix = "creature/MachineMidnight/";
        public const string soundPrefix2 = "Machine_Midnight_";
        public const string loopSound = "DontWatch_loop";
        public const string loopSound2 = "loop";
        public const string deadSound = "Dead";

        public const string laserLoop1 = "laserloop1";
        public const string laserLoop2 = "laserloop2";

        /// <summary>
        /// Builds a numbered sound key, e.g. index 3 gives
        /// creature/MachineMidnight/Machine_Midnight_3.
        /// </summary>
        public static string GetStartSound(int index) 
        {
            string soundKey = soundPrefix + soundPrefix2 + index;
            return soundKey;
        }
    }
    public const string effect = "Effect/Ordeal/Machine/MachineMidnightWorkerDead";
    public const string dead = "Effect/Ordeal/Machine/MidnightDead";
    
    MachineMidnight script;
    public AnimatorEventHandler animatorEventHandler;
    public Sprite[] deadSprite;
    [SerializeField]private MachineMidnightLaser _laserScript;
    [SerializeField]private MachineMidnightLaser _vertiaclLaser;
    public GameObject sparkParticle;

    SoundEffectPlayer _loop1;
    SoundEffectPlayer _loop2;
    public MachineMidnightLaser LaserScript { get { return _laserScript;}}
    public MachineMidnightLaser VerticalLaser { get { return _vertiaclLaser;}}

    public void SetScript(MachineMidnight script) 
    {
        this.script = script;
        this.LaserScript.machine = script;
        VerticalLaser.machine = script;
        AnimEventInit();
    }

    /// <summary>
    /// Destroys each loop's object if it is still present and clears the field, so later calls, or
    /// calls before MakeLoop, do nothing.
    /// </summary>
    void DestroyLoop()
    {
        if (_loop1 != null)
        {
            // Unity compares destroyed objects equal to null, so this skips a loop object already
            // destroyed elsewhere.
            if (_loop1.gameObject != null)
            {
                Destroy(_loop1.gameObject);
            }
            _loop1 = null;
        }

        if(_loop2 != null)
        {
            if (_loop2.gameObject != null)
            {
                Destroy(_loop2.gameObject);
            }
            _loop2 = null;
        }
    }

    void MakeLoop()
    {
        // Any exception here is logged rather than thrown, so the attack goes on without its
        // loops; _loop1 may already be assigned when a later step throws.
        try
        {
            _loop1 = script.MakeSoundLoop(SoundKey.soundPrefix + SoundKey.loopSound);
            _loop2 = script.MakeSoundLoop(SoundKey.soundPrefix + SoundKey.soundPrefix2 + SoundKey.loopSound2);
            _loop2.src.rolloffMode = AudioRolloffMode.Linear;
            _loop1.src.rolloffMode = AudioRolloffMode.Linear;
            _loop2.src.volume = _loop1.src.volume = 0.15f;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    void AnimEventInit() 
    {
        animatorEventHandler.SetAnimEvent(OnCalled);
    }

    public override void OnCalled(int i)
    {
        // Sound cues are offset by 100: event 103 plays start sound 3 and event 110 plays the dead
        // sound.
        if (i >= 100)
        {
            OnSoundCalled(i - 100);
            return;
        }
        switch (i)
        {
            case 0:
                script.OnStartAttack();
                LaserScript.SetDamageActivation(true);
                VerticalLaser.SetDamageActivation(true);
                MakeLoop();
                break;
            case 1:
                script.OnRotationEnd();
                DestroyLoop();
                break;
            case 2:

                OnCloseLaser();
                break;
        }
    }

    void OnSoundCalled(int i)
    {
        // Indexes 1 to 8 map to numbered start sounds, 10 plays the dead sound, and any other
        // value is ignored.
        if(i >= 1 && i <= 8)
        {
            script.MakeSound(SoundKey.GetStartSound(i));
        }
        else if(i == 10)
        {
            script.MakeSound(SoundKey.soundPrefix + SoundKey.soundPrefix2 + SoundKey.deadSound);
        }
    }
    public void OnCloseLaser()
    {
        LaserScript.SetDamageActivation(false);
        VerticalLaser.SetDamageActivation(false);
        LaserScript.gameObject.SetActive(false);
        VerticalLaser.gameObject.SetActive(false);
    }

    public void SetRotationSpeed(float speed)
    {
        // The parameter is clamped to 0..1, e.g. a speed of 1.5 is set as 1 and -0.2 as 0.
        animator.SetFloat("RotationSpeed", Mathf.Clamp(speed,0,1));
    }

    public void OnSuppressed()
    {
        DestroyLoop();
        animator.SetTrigger("Dead");
        OnCloseLaser();
    }

    public void Restart()
    {
        animator.SetTrigger("Reset");
        // Only the objects are reactivated; laser damage comes back when event 0 fires again.
        LaserScript.gameObject.SetActive(true);
        VerticalLaser.gameObject.SetActive(true);
    }

    public Sprite GetRandomDeadSprite()
    {
        // Integer Random.Range excludes its upper bound, so this picks index 0, 1 or 2 and needs
        // at least three sprites.
        return deadSprite[UnityEngine.Random.Range(0, 3)];
    }

    public void ActivateSpark()
    {
        sparkParticle.SetActive(true);
        script.MakeSound(SoundKey.GetStartSound(7));
    }
}
