/*
 * Runs a creature that, once its qliphoth counter triggers, plays a rising alarm and spreads a
 * noise filter over the horizontal passages of opened sefiras, adding one passage about every 20
 * seconds. Each noised passage deals 4 W damage every 3 seconds to the agents and officers
 * standing in it. Work results move the counter down or up, and reaching the maximum removes every
 * noise area and halts the alarm. OnStageStart rebuilds the timers, sets the damage source and
 * starts a 30-second ambient sound. Each timer callback re-arms its own timer, so a chain stops
 * only when the timer is stopped or the callback returns early.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Mhz_1_76 : CreatureBase
{
    private Mhz_1_76Anim _anim;
    /// <summary>
    /// Set in OnEnterRoom and cleared at the end of OnReleaseWork, so TranformWorkProb only scales
    /// probability while a work is in progress.
    /// </summary>
    private AgentModel _curWorkAgent;

    private readonly string _filterName = "176MhzNoise";
    private readonly string _SOUND_SRC = "creature/1.76Mhz/1.76_";
    private readonly string _SOUND_DEFAULT = "Defult";
    private readonly string _SOUND_DEFAULT2 = "Defult2";
    private readonly string _SOUND_ACTIVE = "Active";

    private readonly int _MAX_QLIPHOTH = 4;

    /// <summary>
    /// Makes ActivateQliphothCounter start the alarm and the noise spread only once, until a full
    /// counter or stage release resets it.
    /// </summary>
    private bool _isNoising = false;

    private AutoTimer _noiseMakingTimer = new AutoTimer();
    private readonly float _noiseMakingFreq = 20f;
    /// <summary>
    /// One entry per noised passage; MakeNoise checks it to skip passages that are already covered.
    /// </summary>
    private List<NoiseDmg> _noiseArea = new List<NoiseDmg>();

    private SoundEffectPlayer _soundDefault;
    private SoundEffectPlayer _soundDefault2;
    private SoundEffectPlayer _soundActive;
    private AutoTimer _soundTimer = new AutoTimer();
    private readonly float _SOUND_FREQ = 30f;
    /// <summary>
    /// Counts MakeSound calls so the second default sound plays on every third call, about every 90
    /// seconds.
    /// </summary>
    private int _flagDefault2 = 0;

    private AutoTimer _soundActiveTimer = new AutoTimer();
    private readonly float _SOUND_ACTIVE_FREQ = 1f;

    public override void OnViewInit(CreatureUnit unit)
    {
        _anim = (Mhz_1_76Anim)model.Unit.animTarget;
        _anim.SetScript(this);
    }
    public override void OnStageStart()
    {
        // NoiseDmg deals damage with this static model as the source, so it must be set before
        // MakeNoise creates any area.
        NoiseDmg._model = model;

        _noiseMakingTimer = null;
        _noiseMakingTimer = new AutoTimer();

        _soundTimer = null;
        _soundTimer = new AutoTimer();

        _soundActiveTimer = null;
        _soundActiveTimer = new AutoTimer();

        _noiseMakingTimer.Init();
        _soundTimer.Init();
        _soundActiveTimer.Init();

        // Starts the ambient sound chain; MakeSound re-arms this timer on each call.
        _soundTimer.StartTimer(_SOUND_FREQ, new AutoTimer.TargetMethod(MakeSound), false, AutoTimer.UpdateMode.FIXEDUPDATE);
    }
    public override void OnStageRelease()
    {
        base.OnStageRelease();
        _noiseMakingTimer.StopTimer();
        _soundTimer.StopTimer();
        _soundActiveTimer.StopTimer();

        // Timers are destroyed here and rebuilt in OnStageStart, so no chain carries over into the
        // next stage.
        AutoTimer.Destroy(_noiseMakingTimer);
        AutoTimer.Destroy(_soundTimer);
        AutoTimer.Destroy(_soundActiveTimer);

        // Destroying each area stops its damage timer and removes its filter object before the
        // list is emptied.
        foreach(NoiseDmg n in _noiseArea)
        {
            n.DestroyNoise();
        }

        _noiseArea.Clear();
        _isNoising = false;

        if(_soundActive != null)
        {
            _soundActive.Halt();
            _soundActive = null;
        }
    }
    public override void RoomSpriteInit()
    {
        SpriteRenderer creatureSprite = _anim._sprite;
        SpriteRenderer spriteEffect = Unit.room.StateFilter.spriteRenderer;
    }
    public override void OnEnterRoom(UseSkill skill)
    {
        // Remembered so TranformWorkProb can scale by this agent's fortitude.
        _curWorkAgent = skill.agent;
    }
    public override float TranformWorkProb(float originWorkProb)
    {
        if(_curWorkAgent == null)
        {
            return base.TranformWorkProb(originWorkProb);
        }

        // Fortitude level 1 gives (5-1)*0.3 = 1.2, a 20% boost; level 2 gives 0.9, which is
        // clamped to 1, so higher levels never lower the base probability.
        float fortitude = (5 - _curWorkAgent.fortitudeLevel) * 0.3f;

        if(fortitude < 1f)
        {
            fortitude = 1f;
        }

        float convertProb = fortitude * base.TranformWorkProb(originWorkProb);

        return convertProb;
    }
    public override void OnReleaseWork(UseSkill skill)
    {
        CreatureFeelingState workProb = model.GetFeelingState();

        int additional = 0;

        // A panicking agent lowers the counter once, on top of any lowering from the feeling roll
        // below.
        if (skill.agent.IsPanic())
        {
            model.SubQliphothCounter();
        }

        switch (workProb)
        {
            // BAD lowers the counter with an 80% chance, NORM with 40%, and GOOD queues one
            // increase.
            case CreatureFeelingState.BAD:
                if(Prob(80))
                {
                    model.SubQliphothCounter();
                }
                break;
            case CreatureFeelingState.NORM:
                if (Prob(40))
                {
                    model.SubQliphothCounter();
                }
                break;
            case CreatureFeelingState.GOOD:
                additional += 1;
                break;
        }

        int successCubes = skill.GetSuccessCubeCount();
        // A result at the last cube bound adds another increase, so a GOOD result with full cubes
        // raises the counter by 2.
        if (successCubes  == model.metaInfo.feelingStateCubeBounds.GetLastBound())
        {
            additional += 1;
        }
        for(int i = 0;i< additional;i++)
        {
            model.AddQliphothCounter();
        }

        // At exactly the maximum, the spread stops and every area is removed. The volume chain
        // also ends, because VolumeUp returns without re-arming once _soundActive is null.
        if(model.qliphothCounter == GetQliphothCounterMax())
        {
            _noiseMakingTimer.StopTimer();
            foreach (NoiseDmg n in _noiseArea)
            {
                n.DestroyNoise();
            }

            _noiseArea.Clear();
            _isNoising = false;

            if (_soundActive != null)
            {
                _soundActive.Halt();
                _soundActive = null;
            }
        }

        _curWorkAgent = null;
    }

    public override bool HasRoomCounter()
    {
        return true;
    }
    public override void ActivateQliphothCounter()
    {
        // Later activations while noise is active do nothing.
        if(!_isNoising)
        {
            _isNoising = true;

            _soundActive = SoundEffectPlayer.Play(_SOUND_SRC + _SOUND_ACTIVE, _anim.transform);
            // Starts quiet; VolumeUp raises the volume once per second.
            _soundActive.src.volume = 0.1f;

            _soundActiveTimer.StartTimer(_SOUND_ACTIVE_FREQ, new AutoTimer.TargetMethod(VolumeUp), false, AutoTimer.UpdateMode.FIXEDUPDATE);

            // Places the first noise area at once; MakeNoise then repeats on its own 20-second
            // timer.
            MakeNoise();
        }
    }

    /// <summary>
    /// Adds 0.015 volume per tick, so from 0.1 the volume reaches 1.0 after 60 ticks. The min and
    /// max distances grow by 1 per tick until they are capped at 50 and 300.
    /// </summary>
    private void VolumeUp()
    {
        if (_soundActive == null)
        {
            return;
        }

        _soundActive.src.volume += 0.015f;

        _soundActive.src.minDistance += 1f;
        if (_soundActive.src.minDistance > 50f)
        {
            _soundActive.src.minDistance = 50f;
        }


        _soundActive.src.maxDistance += 1f;
        if (_soundActive.src.maxDistance > 300f)
        {
            _soundActive.src.maxDistance = 300f;
        }

        _soundActiveTimer.StartTimer(_SOUND_ACTIVE_FREQ, new AutoTimer.TargetMethod(VolumeUp), false, AutoTimer.UpdateMode.FIXEDUPDATE);
    }

    private void MakeSound()
    {
        _flagDefault2++;

        // Only the first sound is guarded; a failure is logged and the method continues, so the
        // timer below is still re-armed.
        try
        {
            _soundDefault = SoundEffectPlayer.PlayOnce(_SOUND_SRC + _SOUND_DEFAULT, _anim.transform.position);
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }

        if (_flagDefault2 == 3)
        {
            _soundDefault2 = SoundEffectPlayer.PlayOnce(_SOUND_SRC + _SOUND_DEFAULT2, _anim.transform.position);

        }

        // Wraps the count back to 0 after the third call: 1, 2, 3 becomes 0.
        _flagDefault2 %= 3;

        _soundTimer.StartTimer(_SOUND_FREQ, new AutoTimer.TargetMethod(MakeSound), false, AutoTimer.UpdateMode.FIXEDUPDATE);
    }
    
    /// <summary>
    /// Gathers the active horizontal passages of every opened sefira in list order. It covers the
    /// first passage that has no noise yet, then re-arms itself. Once every passage is covered,
    /// later ticks add nothing but keep the timer running.
    /// </summary>
    private void MakeNoise()
    {
        //초기화
        Sefira[] sefirasArr = SefiraManager.instance.GetOpendSefiraList();

        List<PassageObjectModel> allPassages = new List<PassageObjectModel>();

        foreach(Sefira sefira in sefirasArr)
        {
            foreach(PassageObjectModel p in sefira.passageList)
            {
                if(p.isActivate && p.type == PassageType.HORIZONTAL)
                {
                    allPassages.Add(p);
                }
            }
        }

        foreach(PassageObjectModel p in allPassages)
        {
            if(!_noiseArea.Exists(x => x._passage == p))
            {
                Texture2D tex = Resources.Load("Sprites/CreatureSprite/1.76Mhz/Noise2") as Texture2D;

                PassageObject passage = SefiraMapLayer.instance.GetPassageObject(p);
                if(passage != null)
                {
                    GameObject go = passage.SetPassageFilter(tex, _filterName, "Noise", 2);
                    NoiseDmg newNoise = new NoiseDmg(p, go);

                    _noiseArea.Add(newNoise);
                }
                // The loop ends at the first uncovered passage even when it has no view object, so
                // that tick adds no area.
                break;
            }
        }

        // Stopping before starting restarts the 20-second interval from now.
        _noiseMakingTimer.StopTimer();
        _noiseMakingTimer.StartTimer(_noiseMakingFreq, new AutoTimer.TargetMethod(MakeNoise), false, AutoTimer.UpdateMode.FIXEDUPDATE);

        return;
    }

    /// <summary>
    /// Deals damage once on construction and then re-arms every 3 seconds until DestroyNoise stops
    /// its timer.
    /// </summary>
    private class NoiseDmg
    {
        public static CreatureModel _model;
        public PassageObjectModel _passage;
        public GameObject _filterObject;
        public AutoTimer _dmgTimer = new AutoTimer();

        public NoiseDmg(PassageObjectModel p, GameObject go)
        {
            _passage = p;
            _filterObject = go;

            _dmgTimer.Init();
            GiveNoiseDmg();
        }
        public void GiveNoiseDmg()
        {
            IList<AgentModel> agentList = AgentManager.instance.GetAgentList();
            IList<OfficerModel> officerList = OfficerManager.instance.GetOfficerList();

            foreach (AgentModel a in agentList)
            {
                // A worker is hit only when its node's passage is the same passage object; a
                // worker with no passage is skipped.
                PassageObjectModel gottenPas = a.GetMovableNode().GetPassage();

                if (gottenPas != null && gottenPas == _passage)
                {
                    a.TakeDamage(_model, new DamageInfo(RwbpType.W, 4f));
                }
            }

            foreach (OfficerModel o in officerList)
            {
                PassageObjectModel gottenPas = o.GetMovableNode().GetPassage();

                if (gottenPas != null && gottenPas == _passage)
                {
                    o.TakeDamage(_model, new DamageInfo(RwbpType.W, 4f));
                }
            }
            _dmgTimer.StartTimer(3f, new AutoTimer.TargetMethod(GiveNoiseDmg), false, AutoTimer.UpdateMode.FIXEDUPDATE);
        }

        public void DestroyNoise()
        {
            _dmgTimer.StopTimer();
            // Removes the filter object that SetPassageFilter returned in MakeNoise.
            UnityEngine.Object.Destroy(_filterObject);
        }
    }
}
