/*
 * Runs a creature that starts crying when its qliphoth counter triggers. Crying cancels current
 * work, replaces the ambient loop with a crying loop and pulses the room filter. Every 10 seconds
 * it deals random W damage to living workers on its sefira's passages, and it lowers the counters
 * of all creatures in the sefira, first after 10 seconds and then every 40. While it cries, the
 * work window is replaced by a roulette window that picks a victim. The camera then moves to the
 * victim, who loses control, and callbacks from the animation script stop the timers, kill the
 * victim and restore the audio and filter. OnFixedUpdate advances all timers and switches the
 * crying volume and the BGM fade depending on whether the camera lies within the sefira's bounds.
 */
using System.Collections.Generic;

using WorkerSpine;

/// <summary>
/// The roulette window receives this object through CallerSet, and RouletteOpen and RouletteCancel
/// mute and restore the crying loop around it.
/// </summary>
public class NamelessFetus : CreatureBase, IRouletteWindowMessage
{
    #region constants
    #region sound

    /// <summary>
    /// crySound01 is played muted by PrepareCrying and then replaced by the crySound02 loop in
    /// StartCrying.
    /// </summary>
    public const string crySound01 = "cry2";
    public const string crySound02 = "cry1";
    public const string defaultSound = "default";

    public const string eatSound01 = "eat1";
    public const string eatSound02 = "eat2";

    #endregion sound

    #region damage
    private const float cryDamageFreq = 10f;
    private const float cryDamageMin = 8f;
    private const float cryDamageMax = 12f;

    /// <summary>
    /// The first drain on all counters comes 10 seconds after crying starts, and each later drain
    /// comes 40 seconds apart.
    /// </summary>
    private const float initSubQliphothFreq = 10f;
    private const float subQliphothFreq = 40f;
    #endregion damage
    #region effect
    public const string fetusBiteEffect = "Effect/Creature/NamelessFetus/FetusBiteEffect";
    public const string fetusVictimEffect = "Effect/Creature/NamelessFetus/FetusVictimEffect";
    private const string fetusCryEffectSrc = "Effect/Creature/NamelessFetus/FetusCryEffect";
    private const string fetusCreatureAttatched = "Effect/Creature/NamelessFetus/FetusCreatureAttatched";
    #endregion effect
    #region sacrificeSprite
    private const string sacrificeMouthSrc = "Sprites/CreatureSprite/NamelessFetus/Mouth/fetus_mouth_";
    private const int sacrificeMouthCount = 5;

    private const string sacrificeEyeSrc = "Sprites/CreatureSprite/NamelessFetus/Eye/fetus_eye_";
    private const int sacrificeEyeCount = 5;

    private const string sacrificeEyebrowSrc = "Sprites/CreatureSprite/NamelessFetus/Eyebrow/fetus_eyebrow_";
    private const int sacrificeEyebrowCount = 5;

    private const string sacrificeFaceSrc = "Sprites/CreatureSprite/NamelessFetus/Face/fetus_face_";
    private const int sacrificeFaceCount = 2;
    #endregion sacrificeSprite
    #region filter
    /// <summary>
    /// Filter alpha swings between 0.1 and 0.7 over a 3-second cycle. filterLowerAlpha is also used
    /// as the crying volume when the camera is outside the sefira.
    /// </summary>
    private const float filterHigherAlpha = 0.7f;
    private const float filterLowerAlpha = 0.1f;
    private const float filterGlowFreq = 3f;
    #endregion filter
    #endregion constants

    /// <summary>
    /// True from StartCrying until OnSacrificeSuccess or FinishEating; it gates the work window and
    /// the camera-based audio switch.
    /// </summary>
    private bool isCrying = false;
    /// <summary>
    /// True while the BGM is faded out for the crying loop, so each FadeOut is paired with exactly
    /// one FadeIn.
    /// </summary>
    private bool audioChange = false;

    private WorkerModel _currentVictim = null;

    private SoundEffectPlayer defaultLoop;
    private SoundEffectPlayer cryingLoop;
    
    private NamelessFetusAnim _animScript;

    private Timer cryDamageTimer = new Timer();
    private Timer subQliphothTimer = new Timer();

    private Timer filterTimer = new Timer();

    private SensingModule sensingModule = new SensingModule();
    
    #region properties
    /// <summary>
    /// Rolls a new value between 8 and 12 on every read, so each worker hit in CryDamage gets its
    /// own amount.
    /// </summary>
    private static float cryDamage { get {return UnityEngine.Random.Range(cryDamageMin, cryDamageMax); } }

    private WorkerModel currentVictim
    {
        get { return _currentVictim; }
        set
        {
            UnityEngine.Debug.Log("victim is " + value);
            _currentVictim = value;
        }
    }

    /// <summary>
    /// Its position is tested against the sefira bounds in OnFixedUpdate.
    /// </summary>
    private UnityEngine.Camera sensor { get{ return Unit.currentCreatureCanvas.worldCamera; } }

    public NamelessFetusAnim animScript {
        get
        {
            if (_animScript == null)
            {
                // Cached on first use; it stays null if animTarget is not a NamelessFetusAnim.
                _animScript = Unit.animTarget as NamelessFetusAnim;
            }

            return _animScript;
        }
    }
    #endregion properties
    
    /// <summary>
    /// Destroys the game objects of both loops and clears the references, so later null checks skip
    /// them.
    /// </summary>
    private void SoundDestroy()
    {
        if(defaultLoop != null)
        {
            if (defaultLoop.gameObject != null)
                UnityEngine.Object.Destroy(defaultLoop.gameObject);
            defaultLoop = null;
        }

        if (cryingLoop!=null)
        {
            if (cryingLoop.gameObject != null)
                UnityEngine.Object.Destroy(cryingLoop.gameObject);
            cryingLoop = null;
        }
    }

    public override bool HasRoomCounter()
    {
        return true;
    }

    public override void ActivateQliphothCounter()
    {
        // Work in progress is cancelled first. PrepareCrying mutes the default loop, and
        // StartCrying then swaps in the audible crying loop.
        if(model.currentSkill != null)
        {
            model.currentSkill.CancelWork();
        }

        PrepareCrying();
        StartCrying();
    }

    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        base.OnWorkCoolTimeEnd(oldState);

        // BAD gives a 90% chance to lower the counter, NORM 30%, and every other state keeps prob
        // at 0.
        int prob = 0;

        switch (oldState)
        {
            case CreatureFeelingState.BAD:
                prob = 90;
                break;
            case CreatureFeelingState.NORM:
                prob = 30;
                break;
            default:
                break;
        }

        if (Prob(prob))
        {
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// Resets flags, the victim and all three timers but leaves the audio alone; callers call
    /// SoundDestroy separately where needed.
    /// </summary>
    public override void ParamInit()
    {
        isCrying = false;
        audioChange = false;
        currentVictim = null;

        cryDamageTimer.StopTimer();
        subQliphothTimer.StopTimer();

        filterTimer.StopTimer();
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        ParamInit();

        Unit.room.StateFilter.renderAnim.StopPlayback();
        // The filter starts static and fully transparent until StartCrying activates it.
        Unit.room.StateFilter.renderColor = new UnityEngine.Color(1f, 1f, 1f, 0f);

        animScript.SetScript(this);

        SefiraObject targetSefira = SefiraMapLayer.instance.GetSefiraObject(model.sefira.indexString);
        // The sefira's range rectangle becomes the area used to decide the camera-based audio
        // switch.
        sensingModule.Set(targetSefira.range.xMin, targetSefira.range.xMax, targetSefira.range.yMin, targetSefira.range.yMax);

        SoundDestroy();
    }

    public override void OnStageStart()
    {
        ParamInit();
        

        defaultLoop = Unit.PlaySoundLoop(defaultSound);
        // Keeps the loop's x and y but moves its z to -20.
        defaultLoop.transform.position = new UnityEngine.Vector3(defaultLoop.transform.position.x, defaultLoop.transform.position.y, -20);
        
    }

    public override void OnStageRelease()
    {
        ParamInit();
        SoundDestroy();

    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        if (filterTimer.started)
        {
            float alpha = 0;
            // With a 3-second cycle the half period is 1.5: at 0.75 s alpha is Lerp(0.1, 0.7, 0.5)
            // = 0.4, and at 2.25 s it is Lerp(0.7, 0.1, 0.5) = 0.4 on the way down.
            float glowFreq = filterTimer.maxTime / 2;

            if (filterTimer.elapsed < glowFreq)
            {
                alpha = UnityEngine.Mathf.Lerp(filterLowerAlpha, filterHigherAlpha, filterTimer.elapsed / glowFreq);
            }
            else
            {
                alpha = UnityEngine.Mathf.Lerp(filterHigherAlpha, filterLowerAlpha, (filterTimer.elapsed - glowFreq) / glowFreq);
            }
            Unit.room.StateFilter.renderColor = new UnityEngine.Color(1f, 1f, 1f, alpha);
            
            // Restarting the timer when a cycle ends keeps the pulse going until the timer is
            // stopped.
            if(filterTimer.RunTimer())
            {
                filterTimer.StartTimer(filterGlowFreq);
            }
        }

        if (cryDamageTimer.RunTimer())
        {
            CryDamage();
            cryDamageTimer.StartTimer(cryDamageFreq);
        }

        if (subQliphothTimer.RunTimer())
        {
            SubAllQliphothCounters();
            subQliphothTimer.StartTimer(subQliphothFreq);
        }

        // Inside the bounds, crying plays at full volume and the BGM fades out; outside, it drops
        // to 0.1 and the BGM fades back in. audioChange makes each switch fire once.
        if (isCrying && cryingLoop != null)
        {
            if (sensingModule.Check(sensor.transform.position))
            {
                if (!audioChange)
                {
                    audioChange = true;
                    cryingLoop.src.volume = 1;
                    BgmManager.instance.FadeOut();
                }
            }
            else if (audioChange)
            {
                audioChange = false;
                cryingLoop.src.volume = filterLowerAlpha;
                BgmManager.instance.FadeIn();
            }
        }
    }
    
    private void StartCrying()
    {
        isCrying = true;

        filterTimer.StartTimer(filterGlowFreq);
        cryDamageTimer.StartTimer(cryDamageFreq);
        subQliphothTimer.StartTimer(initSubQliphothFreq);
        animScript.StartCrying();
        // Replaces the muted loop from PrepareCrying so only one crying loop exists.
        if (cryingLoop != null)
        {
            if(cryingLoop.gameObject != null)
                UnityEngine.Object.Destroy(cryingLoop.gameObject);
            cryingLoop = null;
        }
        cryingLoop = Unit.PlaySoundLoop(crySound02);
        
        Unit.room.StateFilter.Activated = true;
        // Full alpha lasts only until the next fixed update, when the pulse in OnFixedUpdate takes
        // over.
        Unit.room.StateFilter.renderColor = new UnityEngine.Color(1f, 1f, 1f, 1f);
    }

    private void PrepareCrying()
    {
        defaultLoop.src.volume = 0f;
        cryingLoop = Unit.PlaySoundLoop(crySound01);
        cryingLoop.src.volume = 0;
    }

    /// <summary>
    /// Collects every living worker on the sefira's passages first and then damages them, each with
    /// a separately rolled amount.
    /// </summary>
    private void CryDamage()
    {
        #region findWorker
        Sefira sefira = model.sefira;

        List<PassageObjectModel> passages = new List<PassageObjectModel>(sefira.passageList);

        List<WorkerModel> workers = new List<WorkerModel>();

        foreach (PassageObjectModel p in passages)
        {
            foreach (MovableObjectNode node in p.GetEnteredTargets())
            {

                WorkerModel w = node.GetUnit() as WorkerModel;

                if (w == null)
                {
                    continue;
                }

                if (w.IsDead())
                {
                    continue;
                }

                workers.Add(w);
            }
        }
        #endregion

        #region cryDamage
        foreach (WorkerModel w in workers)
        {
            w.TakeDamage(model, new DamageInfo(RwbpType.W, cryDamage));
        }
        #endregion
    }

    /// <summary>
    /// Lowers the counter of every creature listed in this sefira, then shows the cry effect on
    /// this creature's head.
    /// </summary>
    private void SubAllQliphothCounters()
    {
        Sefira sefira = model.sefira;

        foreach (CreatureModel c in sefira.creatureList)
        {
            c.SubQliphothCounter();
        }

        MakeEffectAttachedToHead(fetusCryEffectSrc);
    }

    public override bool OnOpenWorkWindow()
    {
        // While it cries and has no victim, the roulette opens; returning false keeps the normal
        // work window closed while crying.
        if(isCrying && currentVictim == null)
        {
            OpenRouletteWindow();
        }

        return !isCrying;
    }

    private void OpenRouletteWindow()
    {
        RouletteOpen();
    }

    //concerned with IRouletteWindowMessage

    public void OnWorkerAllocated(WorkerModel worker)
    {
        // The camera move to the victim follows; control of the victim is taken only when that
        // move ends.
        currentVictim = worker;
        VictimAllocated();
    }

    //concerned with animtion script

    public void OnSacrificeVictimArrived()
    {
        if (currentVictim == null)
        {
            UnityEngine.Debug.Log("null victim arrived");
            return;
        }

        WorkerUnit currentUnit = (currentVictim as WorkerModel).GetWorkerUnit();

        // Stopping these timers ends the damage and the counter drain once the victim is in place,
        // and the filter settles at the low alpha.
        cryDamageTimer.StopTimer();
        subQliphothTimer.StopTimer();
        filterTimer.StopTimer();

        Unit.room.StateFilter.renderColor = new UnityEngine.Color(1f, 1f, 1f, filterLowerAlpha);

        (currentVictim as WorkerModel).GetMovableNode().SetCurrentNode(model.GetWorkspaceNode());

        // The victim is held at the workspace node so the sacrifice animation plays in place.
        if (currentUnit is AgentUnit)
        {
            (currentUnit as AgentUnit).BlockMove();
        }
        else if (currentUnit is OfficerUnit)
        {
            (currentUnit as OfficerUnit).blockMoving = true;
        }

        animScript.StartSacrifice(currentUnit);

        ReturnDefAudio();
    }

    public void OnSacrificeSuccess()
    {
        isCrying = false;

        // Invincibility is turned off before Die, and the victim is cleared so the next crying can
        // pick a new one.
        currentVictim.SetInvincible(false);
        currentVictim.Die();
        currentVictim = null;
        Unit.PlaySound(eatSound02);

        MakeEffectGlobalPos(fetusBiteEffect, model.GetMovableNode().GetCurrentViewPosition());

        // Restores the BGM if the camera switch had faded it out.
        if (audioChange)
        {
            audioChange = false;
            BgmManager.instance.FadeIn();
        }
    }

    private void ReturnDefAudio()
    {
        if (cryingLoop != null)
        {
            if (cryingLoop.gameObject != null)
                UnityEngine.Object.Destroy(cryingLoop.gameObject);
            cryingLoop = null;
        }

        // Brings the default loop back to full volume after PrepareCrying muted it.
        if(defaultLoop != null)
            defaultLoop.src.volume = 1f;
    }

    //concerned with filter
    private void VictimAllocated()
    {
        // The end callback is registered before the move starts, so OnCameraMoveEnd runs on
        // arrival at a point 3 units above the victim.
        CameraMover.instance.SetEndCall(new CameraMover.OnCameraMoveEndEvent(OnCameraMoveEnd));
        UnityEngine.Vector3 target = currentVictim.GetMovableNode().GetCurrentViewPosition();
        target.y += 3f;
        CameraMover.instance.CameraMoveEvent(target, 5f);
        
    }

    public void OnCameraMoveEnd()
    {
        // The roulette is finished first; then the worker stops, loses control and gets the fetus
        // action, and its death animator sends events to OnAnimCalled.
        RouletteWindow.currentWindow.OnFilterSelected();
        RouletteWindow.currentWindow.PlaySelectSound();
        currentVictim.StopAction();
        currentVictim.LoseControl();
        currentVictim.SetUncontrollableAction(new Uncontrollable_Fetus(currentVictim, this));
        currentVictim.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(AnimatorName.NamelessFetusAgentDead, false);
        currentVictim.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAnimCalled);
    }

    public void OnSacrificeFail()
    {
        // With crying still on and no victim, the next work window opens the roulette again.
        currentVictim = null;
    }

    public void OnPrevEat()
    {
        Unit.PlaySound(eatSound01);
    }

    //concerned with RouletteWindowMessage

    public void RouletteOpen()
    {
        if (cryingLoop != null)
        {
            cryingLoop.src.volume = 0f;
        }

        // The window stays open after a pick.
        RouletteWindow.currentWindow.autoClose = false;
        RouletteWindow.currentWindow.CallerSet(this);

        // A sefira with neither agent nor officer control opens the global worker list; otherwise
        // it opens the list local to this sefira.
        if (!model.sefira.CheckAgentControll() && !model.sefira.CheckOfficerControll()) //global
        {
            RouletteWindow.currentWindow.OpenWindowGlobal(model, OnWorkerAllocated);
        }
        else//local
        {
            RouletteWindow.currentWindow.OpenWindowLocal(model, model.sefira, OnWorkerAllocated);
        }

    }

    public void RouletteCancel()
    {
        if (cryingLoop != null)
        {
            cryingLoop.src.volume = 1f;
        }
    }

    // concerned with animEvents

    public void OnAnimReseted()
    {
        Unit.room.StateFilter.renderColor = new UnityEngine.Color(1, 1, 1, 0);
    }


    /// <summary>
    /// Ends crying, resets the counter, removes the filter and the crying loop and restores the
    /// default audio; with no victim it also stops the crying animation directly.
    /// </summary>
    public void FinishEating()
    {
        isCrying = false;
        model.ResetQliphothCounter();
        filterTimer.StopTimer();
        if (cryingLoop != null)
        {
            if(cryingLoop.gameObject != null)
                UnityEngine.Object.Destroy(cryingLoop.gameObject);
            cryingLoop = null;
        }
        OnAnimReseted();
        Unit.room.StateFilter.Activated = false;
        Unit.room.StateFilter.renderColor = new UnityEngine.Color(1f, 1f, 1f, 0f);
        ReturnDefAudio();
        if(currentVictim == null)
        {
            animScript.forcelyStopCrying();
        }
    }

    public void OnAnimCalled(int i)
    {
        // 0, 1 and 2 swap the mouth, eye or eyebrow for a random sprite; the integer Range
        // excludes its maximum, so the mouth picks suffix 0 to 4. 3 puts a face sprite in the eye
        // slot and hides the other features. Any other value is ignored.
        switch(i)
        {
            case 0: //mouth
                currentVictim.GetWorkerUnit().spriteSetter.MouthRenderer.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(sacrificeMouthSrc + UnityEngine.Random.Range(0, sacrificeMouthCount));
                break;
            case 1: //eye
                currentVictim.GetWorkerUnit().spriteSetter.EyeRenderer.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(sacrificeEyeSrc + UnityEngine.Random.Range(0, sacrificeEyeCount));
                break;
            case 2: //eyebrow
                currentVictim.GetWorkerUnit().spriteSetter.EyebrowRenderer.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(sacrificeEyebrowSrc + UnityEngine.Random.Range(0, sacrificeEyebrowCount));
                break;
            case 3: //mouthWithface
                currentVictim.GetWorkerUnit().spriteSetter.EyeRenderer.sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(sacrificeFaceSrc + UnityEngine.Random.Range(0, sacrificeFaceCount));

                currentVictim.GetWorkerUnit().spriteSetter.MouthRenderer.enabled = false;
                currentVictim.GetWorkerUnit().spriteSetter.EyebrowRenderer.enabled = false;
                currentVictim.GetWorkerUnit().spriteSetter.MouthReplaceGiftRender.enabled = false;
                break;
        }
    }
    
    public void MakeExplodeEffect(WorkerModel target, float size)
    {
        ExplodeGutEffect effect = null;
        WorkerUnit worker = target.GetWorkerUnit();

        if (ExplodeGutManager.instance.MakeEffects(worker.gameObject.transform.position, ref effect))
        {
            // Integer Range excludes its maximum, so between 3 and 8 particles fall to the
            // worker's view height.
            effect.particleCount = UnityEngine.Random.Range(3, 9);
            effect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            effect.SetEffectSize(size);
            effect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
        }
        // The worker object is hidden whether or not the manager supplied an effect.
        worker.gameObject.SetActive(false);
    }
}
