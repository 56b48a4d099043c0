/*
 * Drives a twelve-slot clock overlay for a monster's followers, plus the monster's animation
 * hooks. For a new follower, ApostleEffect starts a sequence that Update runs each frame: the
 * description fades in over the prewarm time, the name appears in the next slot, its alpha fades
 * in, and after EffectTime the effect ends and calls endCall. The finale runs in three steps:
 * AdventEffect(name, string) pans to the angel, OnLuciferEnd follows, then StartEffectAfterLucifer
 * starts the bells. From then on, AdventEvent and CameraMoveEnd hand control back and forth
 * through CameraMover, ringing a bell and panning to each follower in turn. All timing uses
 * unscaled time, so it keeps running while the game is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy {
    [System.Serializable]
    public class DeathAngelClockUI {
        #region UI_SPEC
        public GameObject attachedObject;
        /// <summary>
        /// Length in seconds of a normal new-follower effect; EffectTime returns it unless isAdvent
        /// is set.
        /// </summary>
        [SerializeField]
        private float          _effectTime = 6.0f;
        /// <summary>
        /// Total length of the finale; with a 4 second bell interval it leaves room for twelve
        /// timed rings after the first.
        /// </summary>
        [SerializeField]
        private float _adventTime = 51.0f;
        /// <summary>
        /// Seconds over which the description fades in before the name is revealed.
        /// </summary>
        [SerializeField]
        private float _prewarmTime = 2.0f;
        [SerializeField]
        private float _nameColorTime = 1.0f;
        /// <summary>
        /// Interval between finale bells; each ring also calls AdventEvent for the next follower.
        /// </summary>
        [SerializeField]
        private float _bellFrequencyTime = 4.0f;
        /// <summary>
        /// Fade lengths used by StartDescEffect and StartNameEffect during the finale.
        /// </summary>
        [SerializeField]
        private float descTime = 2.0f;
        [SerializeField]
        private float nameTime = 4.0f;

        private PlagueDoctor plagueDoc = null;
        private DeathAngel angel = null;

        public float EffectTime {
            get {
                if (isAdvent) return _adventTime;
                return _effectTime;
            }
        }

        public delegate void EndCalled();

        public GameObject uiRoot;
        public Canvas globalCanvas;
        public Text[] ApostleName;
        public Text ApostleDesc;
        public GameObject clockArrow;

        public AudioSource audioSrc;
        public AudioSource tickSrc;

        public AudioClip bellSoundClip;
        public AudioClip tickSoundClip;

        public EndCalled endCall;

        /// <summary>
        /// Safety timer started by StartEffectAfterLucifer with the 100 second limit below; if the
        /// finale is still blocking when it fires, Update calls ForcelyRelease.
        /// </summary>
        private UnscaledTimer tempBlockReleaseTimer = new UnscaledTimer();
        private float tempClockBlockTime {
            get {
                return 100.0f;
            }
        }

        #endregion
        /// <summary>
        /// Switches EffectTime to the finale length and turns on the bell schedule in Update.
        /// </summary>
        [HideInInspector]
        public bool isAdvent = false;
        /// <summary>
        /// While true, the name reveal, both fades and the end of the effect are held back;
        /// OnLuciferEnd keeps it set and StartEffectAfterLucifer clears it.
        /// </summary>
        private bool readyForAdvent = false;
        private List<AgentName> nameList = new List<AgentName>();
        /// <summary>
        /// Slot most recently filled; ApostleInit sets it to -1 when all twelve are taken, so the
        /// next increment wraps to slot 0.
        /// </summary>
        private int currentApostleCount = 0;
        /// <summary>
        /// In the finale, the follower currently shown; every effect start resets it to 0.
        /// </summary>
        private int bellCount = 0;
        private float adventElap = 0.0f;
        private float elap = 0.0f;

        /// <summary>
        /// Master switch for Update's effect logic; EndApostleEvent and ForcelyRelease clear it.
        /// </summary>
        private bool effectEnabled = false;
        private bool prewarmed = false;
        /// <summary>
        /// Set once the name is revealed so NameColor fades its alpha in; cleared when the alpha
        /// reaches 1.
        /// </summary>
        private bool setColor = false;

        private bool descEffect = false;
        private float descElap = 0.0f;
        private bool nameEffect = false;
        [HideInInspector]
        public float nameElap = 0.0f;


        /// <summary>
        /// True only from StartEffectAfterLucifer until EndApostleEvent; while true, the safety
        /// timer may force a release.
        /// </summary>
        private bool tempClockBlockingMaximumEnabled = false;
        /// <summary>
        /// Set by ApostleEffect and read, then cleared, by RevealName.
        /// </summary>
        private AgentName revealedName = null;
        private Text currentNameItem = null;
        /// <summary>
        /// Looked up on every access; SetNameColor needs the current name Text to carry an Outline.
        /// </summary>
        private Outline currentNameOutLine {
            get {
                if (currentNameItem != null) {
                    return currentNameItem.GetComponent<Outline>();
                }
                return null;
            }
        }

        private Vector3 localScale {
            get {
                return attachedObject.transform.localScale;
            }
        }
        /// <summary>
        /// Setting this scales the whole overlay; SetDir uses it to mirror it.
        /// </summary>
        public Vector3 uiScale {
            get {
                return uiRoot.transform.localScale; 
            }set {
                uiRoot.transform.localScale = value;
            }
        }
        /// <summary>
        /// Fills the names from the doctor and lays out the clock, then keeps the doctor, which
        /// ApostleEffect needs for the description text.
        /// </summary>
        public void Init(PlagueDoctor doctor) {
            Init();
            AddNameAposte(doctor, 0, doctor.apostleList);

            ApostleInit();
            plagueDoc = doctor;
        }
        /// <summary>
        /// Adds names from index current onward. If reading a name throws, that entry's name is set
        /// to a custom "Error" name and the walk restarts from the same index, so names already
        /// added are not added again. A missing entry gets the "Error" name added in its place and
        /// the walk restarts from the next index.
        /// </summary>
        private void AddNameAposte(PlagueDoctor doctor, int current, List<DeathAngelApostle> list) {
            int i = current;
            if (i > list.Count) return;
            try {
                for (; i < list.Count; i++) {
                    var item = doctor.apostleList[i];
                    nameList.Add(item.name);
                }
            }
            catch (System.NullReferenceException) {
                if (doctor.apostleList[i] == null) {
                    nameList.Add(AgentNameList.instance.GetCustomName("Error"));
                    AddNameAposte(doctor, i + 1, list);
                    return;
                }
                doctor.apostleList[i].name = AgentNameList.instance.GetCustomName("Error");
                AddNameAposte(doctor, i, list);
            }
        }
        /// <summary>
        /// Clears the names so repeated Init calls don't stack, and binds the canvas to the camera
        /// tagged UICamera, which must exist.
        /// </summary>
        private void Init() {
            nameList.Clear();
            audioSrc.clip = bellSoundClip;
            uiRoot.gameObject.SetActive(true);
            globalCanvas.worldCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            tickSrc.clip = tickSoundClip;
        }
        /// <summary>
        /// Same as the doctor variant, but keeps the angel, which the finale methods need.
        /// </summary>
        public void Init(DeathAngel angel) {
            Init();
            foreach (var item in angel.apostleList) {
                nameList.Add(item.name);
            }
            ApostleInit();
            this.angel = angel;
        }
        public void SetEndCallEvent(EndCalled called) {
            endCall = called;
        }
        /// <summary>
        /// Unlike the params overload, this adds duplicates.
        /// </summary>
        public void AddName(AgentName name) {
            nameList.Add(name);
        }
        /// <summary>
        /// Skips names already in the list, including repeats within input itself.
        /// </summary>
        public void AddName(params AgentName[] input) {
            foreach (var item in input) {
                if (!nameList.Contains(item)) {
                    nameList.Add(item);
                }
            }
        }
        /// <summary>
        /// Negates the x scale, so a second call restores the original facing.
        /// </summary>
        public void SetDir() {
            uiScale = new Vector3(-1.0f * uiScale.x, uiScale.y, uiScale.z);
        }
        
        /// <summary>
        /// Same teardown as EndApostleEvent, but without the readyForAdvent guard and without
        /// clearing the blocking flag.
        /// </summary>
        public void ForcelyRelease() {
            Debug.Log("ForcelyRelease");
            BgmManager.instance.FadeIn();
            ApostleDesc.gameObject.SetActive(false);
            uiRoot.gameObject.SetActive(false);
            effectEnabled = false;
            if (endCall != null) {
                endCall();
            }
        }

        public void Update() {
            // Polled every frame, even while the effect is off, so the safety release can still
            // fire.
            if(tempBlockReleaseTimer.RunTimer()) {
                if(tempClockBlockingMaximumEnabled) {
                    ForcelyRelease();
                }
            }
            if (effectEnabled) {
                // Unscaled, so the effect keeps running while AdventEffect has the game paused.
                float dt = Time.unscaledDeltaTime;
                elap += dt;

                #region PREWARM
                if (!prewarmed) {
                    // With the defaults, the description alpha is 0.5 at elap 1.0, and the name is
                    // revealed at 2.0.
                    PrewarmDesc(elap);
                }
                else {
                    // The name alpha starts only after the prewarm; with the defaults it goes from
                    // 0 at 2.0 s to 1 at 3.0 s.
                    if (setColor && !readyForAdvent && elap - _prewarmTime >= 0.0f) {
                        NameColor(elap);
                    }
                    if (isAdvent) {
                        adventElap += dt;

                        // With a 4 s interval, bells ring at 4, 8 and so on, each stepping to the
                        // next follower; AdventEffect already rang the first at 0.
                        if (adventElap >= _bellFrequencyTime) {
                            adventElap = 0.0f;
                            PlayBellSound();
                            AdventEvent();
                        }
                    }
                }

                #endregion

                // With the defaults, the limit is 6 s for a new follower and 51 s for the finale.
                // While readyForAdvent is set, EndApostleEvent returns at once and only the timers
                // restart.
                if (elap >= EffectTime) {
                    elap = 0.0f;
                    adventElap = 0.0f;
                    EndApostleEvent();
                }
                // Linear fade: descElap 1.0 with descTime 2.0 gives alpha 0.5.
                if (descEffect && !readyForAdvent) {
                    descElap += dt;
                    SetDescAlpha(descElap / descTime);
                    if (descElap >= descTime) {
                        EndDescEffect();
                    }
                }
                // Values past 1 are clamped in SetNameColor.
                if(nameEffect && !readyForAdvent) {
                    nameElap += dt;
                    SetNameColor(nameElap / nameTime);
                    if(nameElap >= nameTime) {
                        EndNameEffect();
                    }
                }
            }
        }

        private void PrewarmDesc(float elap) {
            // Equals elap / _prewarmTime, e.g. 0.5 at elap 1 with the 2 s default.
            float alpha = 1.0f - ((_prewarmTime - elap) / _prewarmTime);
            var color = ApostleDesc.color;
            color.a = alpha;
            // At the end the alpha is pinned to 1, so a long frame that overshoots doesn't leave a
            // value above 1.
            if (elap >= _prewarmTime) {
                prewarmed = true;
                RevealName();
                setColor = true;

                color.a = 1.0f;
            }
            ApostleDesc.color = color;
        }
        /// <summary>
        /// Needs currentApostleCount to be a valid slot; RevealName sets one before setColor turns
        /// on.
        /// </summary>
        private void NameColor(float elap) {
            var color = ApostleName[currentApostleCount].color;
            color.a = (elap - _prewarmTime) / _nameColorTime;
            if (elap - _prewarmTime >= _nameColorTime) {
                color.a = 1.0f;
                setColor = false;
            }
            ApostleName[currentApostleCount].color = color;
        }
        public void PlayBellSound() {
            audioSrc.Stop();
            audioSrc.PlayOneShot(bellSoundClip);
        }
        public void PlayTickSound() {
            tickSrc.Stop();
            tickSrc.PlayOneShot(tickSoundClip);
        }

        /// <summary>
        /// Puts the existing names on the dial: follower i goes in slot i+1 and the twelfth in slot
        /// 0 at the top. The arrow then turns 30 degrees clockwise per follower; 3 names fill slots
        /// 1-3 and rotate it by -90 degrees. ApostleName needs at least twelve entries.
        /// </summary>
        public void ApostleInit() {
            var list = nameList;
            currentApostleCount = list.Count;
            int current = currentApostleCount;
            int index;
            // The first pass writes the texts and hides all twelve slots; the second pass shows
            // only the filled ones.
            for (int i = 0; i < 12; i++) {
                if (i < current) {
                    index = i + 1;
                    if (i == 11) {
                        index = 0;
                    }
                    try {
                        ApostleName[index].text = list[i].GetName();
                    } 
                    catch(System.NullReferenceException exception) {
                        Debug.Log(exception);
                        ApostleName[index].text = "Error";
                    }
                }
                    
                ApostleName[i].gameObject.SetActive(false);
            }
            float angle = 30 * currentApostleCount;
            clockArrow.transform.localRotation = Quaternion.Euler(0, 0, -angle);

            for (int i = 0; i < currentApostleCount; i++) {
                var current2 = i + 1;
                if (current2 == 12) current2 = 0;
                ApostleName[current2].gameObject.SetActive(true);
            }
            
            
            if (currentApostleCount == 12) {
                currentApostleCount = -1;
            }
            // Keeps the overlay hidden until an effect starts.
            uiRoot.SetActive(false);
        }
        /// <summary>
        /// Moves to the next slot, wrapping 12 to 0, and shows the name there at zero alpha for
        /// NameColor to fade in. The arrow then turns to that slot. While readyForAdvent is set,
        /// only the bell plays.
        /// </summary>
        public void RevealName() {
            PlayBellSound();
            if (readyForAdvent) {
                return;
            }
            if (currentApostleCount < 12) {
                currentApostleCount++;
                if (currentApostleCount == 12) {
                    currentApostleCount = 0;
                }

                // revealedName must have been set by ApostleEffect.
                ApostleName[currentApostleCount].text = revealedName.GetName();
                ApostleName[currentApostleCount].gameObject.SetActive(true);
                var color = ApostleName[currentApostleCount].color;
                color.a = 0.0f;
                ApostleName[currentApostleCount].color = color;
                float angle = currentApostleCount * 30;
                clockArrow.transform.localRotation = Quaternion.Euler(0, 0, -angle);
            }
            else {
                Debug.LogError("apostle error");
            }
            revealedName = null;
        }
        //For new apostle
        public void ApostleEffect(AgentName name, CreatureStaticData.ParameterData paramData) {
            // Hides the other game UI and fades out the music for the duration; EndApostleEvent
            // fades the music back in.
            Notice.instance.Send(NoticeName.TurnOffUI);
            uiRoot.gameObject.SetActive(true);

            BgmManager.instance.FadeOut();
            effectEnabled = true;
            prewarmed = false;
            revealedName = name;

            bellCount = 0;
            // Added before the reveal so nameList stays in step with the filled slots.
            nameList.Add(revealedName);
            if (paramData == null) {
                Debug.LogError("ApostleData is null");
            }else {
                ApostleDesc.gameObject.SetActive(true);
                // Reads plagueDoc, so this path needs Init(PlagueDoctor).
                ApostleDesc.text = plagueDoc.GetApostleDescRefined(paramData);
                var color = ApostleDesc.color;
                color.a = 0.0f;
                // Points at the current slot; RevealName advances the arrow one step when the name
                // appears.
                float angle = 30 * currentApostleCount;
                clockArrow.transform.localRotation = Quaternion.Euler(0, 0, -angle);
            }
            PlayTickSound();
        }

        /// <summary>
        /// Starts the finale: pauses play, blocks energy and stops the camera. Setting prewarmed
        /// and clearing setColor skips the single-name fade, so only the bell schedule and the
        /// _adventTime limit run. AdventEvent is called at once for follower 0.
        /// </summary>
        public void AdventEffect() {
            PlaySpeedSettingUI.instance.OnPause(PAUSECALL.INGAMEEFFECT);
            EnergyModel.instance.fillBlock = true;
            Notice.instance.Send(NoticeName.TurnOffUI);
            CameraMover.instance.StopMove();
            uiRoot.gameObject.SetActive(true);
            effectEnabled = true;
            prewarmed = true;
            setColor = false;
            isAdvent = true;
            bellCount = 0;
            Debug.Log("start");
            elap = 0.0f;
            clockArrow.gameObject.SetActive(false);
            ApostleDesc.gameObject.SetActive(false);
            AdventEvent();
        }

        //For advent
        public void AdventEffect(AgentName name, string paramData) {
            uiRoot.gameObject.SetActive(true);
            effectEnabled = true;
            prewarmed = false;
            readyForAdvent = true;
            clockArrow.gameObject.SetActive(false);

            bellCount = 0;
            Debug.Log("Advent");
            CameraMover.instance.SetEndCall(OnLuciferEnd);
            CameraMover.instance.CameraMoveEvent(angel.model.GetMovableNode().GetCurrentViewPosition(), 5.0f);

        }

        /// <summary>
        /// If both owners are set, the angel's follower wins because it is read last.
        /// </summary>
        public void ApostleAdventEvent() {
            DeathAngelApostle currentApostle = null;
            if(plagueDoc != null) {
                currentApostle = plagueDoc.GetApostle(bellCount);
            }
            if(angel != null) {
                currentApostle = angel.GetApostle(bellCount);
            }
            CameraMover.instance.CameraMoveEvent(currentApostle.adventTarget.GetCurrentViewPosition(), 5.0f);
        }

        /// <summary>
        /// Camera callback when the pan to the angel ends; keeps the hold in place while the
        /// angel's reveal animation plays.
        /// </summary>
        public void OnLuciferEnd() {
            readyForAdvent = true;
            angel.animScript.RevealLucifer();
        }
        /// <summary>
        /// Camera callback after each follower pan: fades in the next follower's description,
        /// advances bellCount and reinitialises the follower object. Exceptions are logged so they
        /// don't break Update.
        /// </summary>
        public void CameraMoveEnd() {
            try {
                var currentObject = angel.GetApostleObject(bellCount);
                // bellCount 12 is the last step; there is no thirteenth description.
                if (bellCount + 1 == 13) return;
                StartDescEffect(angel.GetApostleDataRefined(bellCount + 1));

                bellCount++;
                Debug.Log("Camera move ended " + currentObject.apostle.name + " ");
                ApostleDesc.gameObject.SetActive(true);
                currentObject.InitApostle(currentObject.apostle, currentObject.angel, currentObject.origin, currentObject.index);
            }
            catch(System.NullReferenceException exception) {
                Debug.LogError(exception);
            }
        }
        public void StartDescEffect(string desc) {
            descEffect = true;
            descElap = 0.0f;
            ApostleDesc.text = desc;
            SetDescAlpha(0.0f);
        }
        private void EndDescEffect() {
            descElap = 0.0f;
            descEffect = false;
            SetDescAlpha(1.0f);
            
        }
        private void SetDescAlpha(float val) {
            var color = ApostleDesc.color;
            color.a = val;
            ApostleDesc.color = color;
        }
        private void StartNameEffect() {
            nameEffect = true;
            nameElap = 0.0f;
            SetNameColor(0.0f);
        }
        private void EndNameEffect() {
            nameEffect = false;
            nameElap = 0.0f;
            SetNameColor(1.0f);
        }
        /// <summary>
        /// Clamps to 0..1, then sets the text and the outline as opposites: at 0.25 the outline is
        /// 0.25 grey and the text 0.75 grey. Over the fade the text goes from white to black and
        /// the outline from black to white. Needs currentNameItem, which AdventEvent sets.
        /// </summary>
        private void SetNameColor(float percent) {
            if (percent < 0.0f) {
                percent = 0.0f;
            }
            if (percent > 1.0f) {
                percent = 1.0f;
            }

            var outlineColor = new Color(percent, percent, percent, 1.0f);
            var fontColor = new Color(1.0f - percent, 1.0f - percent, 1.0f - percent, 1.0f);
            currentNameItem.color = fontColor;
            currentNameOutLine.effectColor = outlineColor;
        }

        /// <summary>
        /// Rings the bell, picks the slot for follower bellCount (slot bellCount+1, with the
        /// twelfth in slot 0) and pans the camera to it. CameraMoveEnd then advances bellCount; for
        /// example, bellCount 3 highlights slot 4.
        /// </summary>
        private void AdventEvent() {
            PlayBellSound();
            Debug.Log("GetApostle" + bellCount);
            var currentObject = angel.GetApostleObject(bellCount);
            int currentIndex = bellCount + 1;
            if (currentIndex == 12) {
                currentIndex = 0;
            }
            // Reached when bellCount is 12, and ends the finale.
            if(currentIndex == 13) {
                elap = 0.0f;
                adventElap = 0.0f;
                EndApostleEvent();
                return;
            }
            Debug.Log(currentIndex);
            currentNameItem = ApostleName[currentIndex];
            StartNameEffect();
            CameraMover.instance.SetEndCall(CameraMoveEnd);
            Vector3 viewPosition = currentObject.apostle.GetCurrentViewPosition();
            //This is a temporary solution
            viewPosition.y = viewPosition.y - 0.6f;
            viewPosition.x = viewPosition.x + 0.05f;
            CameraMover.instance.CameraMoveEvent(viewPosition, 8.0f);
        }

        /// <summary>
        /// Normal teardown. While readyForAdvent is set it does nothing, so the finale isn't cut
        /// short. Clearing the blocking flag keeps the safety timer from releasing an effect that
        /// has already ended.
        /// </summary>
        private void EndApostleEvent() {
            Debug.Log("end");
            if (readyForAdvent) {
                Debug.Log("ready");
                return;
            }
            if (tempClockBlockingMaximumEnabled) {
                tempClockBlockingMaximumEnabled = false;
            }
            
            Debug.Log("endCall");
            BgmManager.instance.FadeIn();
            ApostleDesc.gameObject.SetActive(false);
            uiRoot.gameObject.SetActive(false);
            effectEnabled = false;
            if(endCall != null) {
                endCall();
            }
        }

        /// <summary>
        /// Must follow OnLuciferEnd: it releases the hold, arms a 100 s unscaled safety release and
        /// starts the bell sequence.
        /// </summary>
        public void StartEffectAfterLucifer() {
            readyForAdvent = false;
            tempClockBlockingMaximumEnabled = true;
            tempBlockReleaseTimer.StartTimer(tempClockBlockTime);
            AdventEffect();
        }
    }

    /// <summary>
    /// Keeps the doctor's clock and sprites in step with its follower count, and forwards animator
    /// events to the doctor script.
    /// </summary>
    public class PlagueDoctorAnim : CreatureAnimScript, IAnimatorEventCalled {
        private PlagueDoctor script;
        public DeathAngelClockUI clockUI;
        public SpriteRenderer[] wing;
        public GameObject[] changed;
        public GameObject[] deleted;
        public GameObject hat;
        public GameObject lucifer;
        public GameObject doctor;
        public List<SpriteRenderer> foreWings;
        public List<GameObject> foreWingDelete;

        private Color defBlack = new Color(10.0f / 255.0f, 10.0f / 255.0f, 25.0f / 255.0f, 1.0f);
        /// <summary>
        /// Order matters: the clock is built from the doctor first. Then the sprites are reset and
        /// SetState is replayed for 1..N, so the look matches the N followers already present.
        /// </summary>
        public void SetScript(PlagueDoctor script) {
            this.script = script;
            Init();
            clockUI.Init(script);
            clockUI.SetEndCallEvent(new DeathAngelClockUI.EndCalled(script.ApostleClockEffectEnd));
            SetInitialState();
            for (int i = 0, current = script.apostleList.Count; i < current; i++) {
                SetState(i + 1);
            }
        }
        public void SetInitialState() {
            foreach (var item in wing) {
                item.gameObject.SetActive(false);
            }
            foreach (var item in changed) {
                if (item != null)
                    item.SetActive(false);
            }
            lucifer.SetActive(false);
        }
        /// <summary>
        /// Applies the look for the Nth follower: 1-6 each show one wing, 7 turns all wings white,
        /// 8-11 swap changed/deleted pairs 0-3, and 12 replaces the doctor with the angel form.
        /// Needs at least six wings and four deleted entries; changed entries may be null.
        /// </summary>
        public void SetState(int current) {
            switch (current) {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    int index = current - 1;
                    var wingCurrent = wing[index];
                    wingCurrent.gameObject.SetActive(true);

                    break;
                case 7:
                    foreach (var item in wing) {
                        item.color = Color.white;
                    }
                    foreach (var item in foreWings) {
                        item.color = Color.white;
                    }
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                    int changedIndex = current - 8;
                    if (changed[changedIndex] != null) {
                        changed[changedIndex].SetActive(true);
                    }
                    deleted[changedIndex].SetActive(false);
                    break;
                case 12:
                    lucifer.gameObject.SetActive(true);
                    doctor.gameObject.SetActive(false);
                    break;
            }
        }

        public void StartAdventEvent() {

        }
        private void Update() {
            // Drives the clock every frame, since Unity doesn't call Update on DeathAngelClockUI
            // itself.
            clockUI.Update();
        }

        public void Init() {
            
        }

        /// <summary>
        /// Setting the animator's "Work" value to 1 starts the kiss state and 2 ends it.
        /// </summary>
        public void StartKiss() {
            animator.SetInteger("Work", 1);
        }
        public void EndKiss() {
            animator.SetInteger("Work", 2);
        }

        public override void Move() {
            animator.SetBool("Move", true);
        }

        public override void Stop() {
            animator.SetBool("Move", false);
        }
        private void Kill() {
            animator.SetInteger("Kill", 1);
        }
        private void Attract() {
            animator.SetBool("Attract", true);
        }

        /// <summary>
        /// Animator event at the end of the kiss.
        /// </summary>
        public void OnCalled() {
            script.OnKissAnimEnd();
        }

        public void OnCalled(int i) {
        }

        public void AgentReset() {
        }

        public void SimpleReset() {
        }

        public void AnimatorEventInit() {
        }

        public void CreatureAnimCall(int i, CreatureBase script) {
        }

        public void AttackCalled(int i) {
        }

        public void AttackDamageTimeCalled() {
        }

        /// <summary>
        /// Routes animation sound events to the unit's sound player.
        /// </summary>
        public void SoundMake(string src) {
            script.model.Unit.PlaySound(src);
        }
    }
}
