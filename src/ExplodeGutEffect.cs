/*
 * Simulates a burst of up to ten sprite pieces that fly from this object's position, fall under a
 * fixed per-step gravity, spin, and bounce off side walls, a ceiling and the ground before
 * stopping. ExplodeGutManager.MakeEffects hands out a pooled instance. Shoot then loads random
 * piece data through LoadGuts, gives each piece a random scaled velocity and starts rootTimer.
 * FixedUpdate steps every GutElements through Execute, which reads bounds and settings back from
 * the owning component through its script link. When no piece is still moving, the component marks
 * itself free and deactivates, so the pool can reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplodeGutEffect : MonoBehaviour
{
    /// <summary>
    /// Euler angles applied to particleController for CENTRAL shots and for left and right
    /// DIRECTION shots.
    /// </summary>
    public static Vector3 centralControllerRotation = new Vector3(90, 0, 0);
    public static Vector3 unitDirection_Left_Rotation = new Vector3(0, 0, 30);
    public static Vector3 unitDirection_Right_Rotation = new Vector3(0, 0, -30);
    public static Vector2 unitDirection_Left_VectorStd = new Vector3(-1, 1, 0);
    public static Vector2 unitDirection_Right_VectorStd = new Vector3(1, 1, 0);
    /// <summary>
    /// Does three jobs in Execute: it scales the per-step gravity, sets the length of the
    /// wall-bounce cooldown, and is the vertical speed at or below which a floor bounce stops the
    /// piece.
    /// </summary>
    public const float minimumelasticThreshold = 0.1f;
    public const float forceFactorDefault = 1.0f;
    public const string arrivedPosPrefabSrc = "Effect/GutObject";

    public enum Directional { CENTRAL = 0, VECTOR, DIRECTION,  };
    /// <summary>
    /// True from Shoot or MakeEffects until FixedUpdate finds every piece stopped; the manager only
    /// hands out instances where it is false.
    /// </summary>
    [System.NonSerialized] public bool isUsing = false;
    /// <summary>
    /// Set by the manager's Start to this instance's position in its effects list.
    /// </summary>
    [System.NonSerialized] public int indexInList;

    public enum PowerLevel { WEAK = 0, LOW, NORMAL , HIGH, STRONG, }
    public PowerLevel powerLevel = PowerLevel.NORMAL;

    public Directional directionalType;    
    public UnitDirection currentDirection;

    /// <summary>
    /// Number of pieces actually launched. particles must hold at least this many entries because
    /// LoadGuts indexes them directly; Shoot switches off any extra entries.
    /// </summary>
    [Range(1, 10)] public int particleCount = 1;
    public List<GutElements> particles;

    /// <summary>
    /// One flying piece with its own velocity, bounce timers and flags, driven once per physics
    /// step by the owner's FixedUpdate through Execute.
    /// </summary>
    [System.Serializable]
    public class GutElements {
        /// <summary> 해당 입자 한개단위의 데이터 </summary>
        [System.NonSerialized]
        public ExplodeGutManager.ExplodeGutData currentData;
        [System.NonSerialized]
        public ExplodeGutEffect script;
        public GameObject spriteParent;
        private ParticleSystem _particle;
        [System.NonSerialized]
        public Vector3 initialVector;        

        /// <summary>
        /// Set on the first ceiling hit and cleared only by Shoot.
        /// </summary>
        private bool ceiling = false;
        private bool enabled = false;
        private bool emissionEnabled = false;

        [System.NonSerialized] public float forceMultiplier = 1f;
        [System.NonSerialized] public float forceFixed = 1f;
        private float graivity = 1f;
        private float elastic = 0.01f;

        /// <summary>
        /// Tolerance inside each bound: a piece counts as touching a wall, ceiling or floor when it
        /// is within 0.02 units of it.
        /// </summary>
        private float range = 0.02f;
        /// <summary>
        /// Fraction of speed kept and reversed on each bounce; LoadGuts overwrites it with the
        /// chosen data's elastic value.
        /// </summary>
        public float elasticFactor = 0.05f;
        private Timer elasticTimer = new Timer();
        private Timer verticalTimer = new Timer();
        private float currentRotationFactor = 1;

        /// <summary>
        /// Looked up on the first child of spriteParent at every access, so that child must carry
        /// the SpriteRenderer; spin is applied to this child rather than to spriteParent.
        /// </summary>
        public SpriteRenderer spriteRenderer { 
            get { return spriteParent.transform.GetChild(0).GetComponent<SpriteRenderer>();  } }

        public Transform transform {
            get { return spriteParent.transform; }
        }

        public GameObject gameObjecct {
            get { return spriteParent.gameObject; }
        }

        private ParticleSystem particleSystem {
            get {
                // Fetched once and cached; later calls reuse the stored component.
                if (_particle == null)
                {
                    _particle = gameObjecct.GetComponent<ParticleSystem>();
                }
                return _particle;
            }
        }
        private ParticleSystem.EmissionModule emission
        {
            get
            {
                return particleSystem.emission;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return enabled;
            }
        }
        /// <summary>
        /// Resets the per-shot flags and picks a random spin sign. Velocity must already be in
        /// initialVector, which the owner's Shoot sets just before this call.
        /// </summary>
        public void Shoot(Vector3 initialPosition) {
            transform.position = initialPosition;
            enabled = true;
            emissionEnabled = false;
            ceiling = false;
            currentRotationFactor = (Random.value <= 0.5f ? 1f : -1f);
        }

        /// <summary>
        /// Keeps the enabled flag and the GameObject's active state together; Execute ignores
        /// pieces whose flag is false.
        /// </summary>
        public void SetState(bool state) {
            enabled = state;
            gameObjecct.SetActive(state);
        }
        public void SetEmission(bool state) {
            
            // Particle system modules are handles onto the system, so setting enabled on this copy
            // still changes the live emission.
            var em = emission;
            em.enabled = state;
        }
        /// <summary>
        /// Called each FixedUpdate with the owner's rootTimer. The steps run in order: emission
        /// switch, spin, gravity and move, then the wall, ceiling and floor tests. A ceiling hit
        /// returns early, so the floor test is skipped for that step.
        /// </summary>
        public void Execute(Timer currentTimer) {
            if (!enabled)
                return;

            //Effector
            if (!emissionEnabled && currentTimer.Rate > 0.01f) {
                emissionEnabled = true;
                SetEmission(true);
                }

            //회전력을 표현
            var rot = spriteRenderer.transform.localRotation.eulerAngles;
            // Spin per step is plus or minus 10 degrees divided by weight: weight 2 gives 5
            // degrees each step, so heavier pieces spin more slowly.
            rot.z += (currentRotationFactor * 10) / currentData.weight;
            spriteRenderer.transform.localRotation = Quaternion.Euler(rot);


            //체적운동
            var v = initialVector;
            // Gravity removes graivity times 0.1, that is 0.1, from the vertical speed every step;
            // z is dropped to keep motion in the plane.
            v.y -= graivity * minimumelasticThreshold;
            initialVector = new Vector3(v.x, v.y, 0);

            // Translate moves along the transform's own axes by default. Each step moves by a
            // fiftieth of the velocity, so a velocity of (2, 3) moves (0.04, 0.06).
            transform.Translate(initialVector * 0.02f);

            //Wall check
            if (script.CheckVerticalRange) {
                // While the cooldown runs, the wall test is skipped. Without it, a piece still
                // inside the tolerance band after reversing would be flipped back on the next
                // step.
                if (verticalTimer.started)
                {
                    if (verticalTimer.RunTimer())
                    {
                    }
                }
                else
                {
                    float cx = transform.position.x;
                    if (cx <= script.currentPassageVerticalRange.min + range ||
                        cx >= script.currentPassageVerticalRange.max - range)
                    {
                        // Reverses and shrinks horizontal speed: x = 4 with elasticFactor 0.05
                        // becomes -0.2.
                        initialVector.x *= -1 * elasticFactor;
                        verticalTimer.StartTimer(minimumelasticThreshold);
                    }
                }
            }
            //천장 반동 체크
            if (!ceiling && script.CurrentPassage != null) {
                var temp = transform.position;
                if (temp.y >= script.ground + script.CurrentPassage.height - range) {
                    ceiling = true;
                    initialVector.y *= -1 * elasticFactor;
                        return;
                }
            }
            //바닥 체크
            if (elasticTimer.started) {
                if (elasticTimer.RunTimer()) {
                }
            }
            else if (transform.position.y <= script.ground+ range) {
                // Reverses vertical speed scaled by elasticFactor. With factor 0.05, y = -3 gives
                // 0.15, which is above 0.1, so the piece bounces; y = -1 gives 0.05, so it stops.
                initialVector.y *= -1 * elasticFactor;
                    if (Mathf.Abs(initialVector.y) <= minimumelasticThreshold )
                {
                    StopEffect();
                }
                else
                {
                    elasticTimer.StartTimer(elastic);
                }
            }
        }
        public void SetSprite(Sprite sprite) {
            var sr= spriteRenderer;
            sr.sprite = sprite;
        }
        /// <summary>
        /// Disables the piece so the owner's FixedUpdate counts it as finished, turns off its
        /// emission, and leaves a trace if makeTrace is set.
        /// </summary>
        public void StopEffect()
        {
            enabled = false;
            SetEmission(false);
            if (script.makeTrace)
            {
                MakeTrace();
            }
        }
        /// <summary>
        /// Places a copy of the piece's sprite on the effect layer where it stopped, matching the
        /// spinning child's world rotation and the piece's world scale.
        /// </summary>
        public void MakeTrace()
        {
            var prefab = Prefab.LoadPrefab(arrivedPosPrefabSrc);
            SpriteRenderer target = prefab.GetComponent<SpriteRenderer>();            
            prefab.transform.SetParent(EffectLayer.currentLayer.transform);
            target.sprite = this.currentData.sprite;
            prefab.transform.position = this.transform.position;
            prefab.transform.rotation = this.spriteRenderer.transform.rotation;            
            prefab.transform.localScale = this.transform.lossyScale ;
            
        }
    }

     
    /// <summary>
    /// Enables wall bounces in Execute. Only SetCurrentPassageVerticalRange turns it on, and every
    /// Shoot turns it off.
    /// </summary>
    [System.NonSerialized] public bool CheckVerticalRange=false;

    public ParticleSystem rootParticle;
    public Transform particleController;
    public bool useGravity;
    public bool useDefaultFade;
    public bool useCustomGradient;
    [Range(0f,1f)] public float defaultFadeRate = 1f;

    public Gradient colorOverLifetime;

    public float lifeTime =2f;
    public float forceFactor = forceFactorDefault;
    [Space(20)]
    public ForceArea forceRange;
    [Space(20)]
    public float gravityFactor = 1;
    /// <summary>
    /// World y of the floor; the ceiling height is measured from here too.
    /// </summary>
    public float ground = -5f;
    public bool makeTrace=true;
    [System.Serializable]
    public class MinMaxRange
    {
        public float min;
        public float max;
    }
    /// <summary>
    /// Horizontal world limits for wall bounces, filled from the passage.
    /// </summary>
    [System.NonSerialized] public MinMaxRange currentPassageVerticalRange = new MinMaxRange();
    /// <summary>
    /// Bounds for the random cone angle of rootParticle on non-central shots.
    /// </summary>
    public MinMaxRange directionalAngleRange;

    [System.Serializable]
    public class ForceArea
    {
        public float xMin;
        public float xMax;
        public float yMin;
        public float yMax;
    }
    /// <summary>
    /// 전체 수명시간
    /// </summary>
    [Space(20)]
    public Timer rootTimer = new Timer();
    Timer minTimer = new Timer();
    float minClickDelay = 0.1f;
    // Use this for initialization
    void Start () {
        // Kept hidden until Shoot activates it again.
        rootParticle.gameObject.SetActive(false);
        // Links each piece back to this component so Execute and StopEffect can read ground,
        // ranges, passage and makeTrace.
        foreach (var i in particles) {
            i.script = this;
        }
	}

    private PassageObjectModel _currentPassage;

    public PassageObjectModel CurrentPassage
    {
        get
        {
            return _currentPassage;
        }
    }

    // Update is called once per frame
    void Update () {


    }
    
    /// <summary>
    /// Stores the passage for the ceiling test and takes its horizontal range for the wall tests.
    /// Call this after Shoot: the passage stays set across shots, but the wall flag does not.
    /// </summary>
    public void SetCurrentPassage(PassageObjectModel passage)
    {
        _currentPassage = passage;
        float min = 0; float max = 0;
        _currentPassage.GetVerticalRange(ref min, ref max);
        SetCurrentPassageVerticalRange(min, max);
    }
    public void SetCurrentPassageVerticalRange(float xMin, float xMax)
    {
        currentPassageVerticalRange.min = xMin;
        currentPassageVerticalRange.max = xMax;
        CheckVerticalRange = true;
    }

    /// <summary>
    /// Draws x and y from forceRange, then fixes the sign of x by type. CENTRAL ignores xMin, draws
    /// from 0 to xMax and picks a random sign. DIRECTION negates x for LEFT, and VECTOR negates x
    /// when the given vector points left. Any other param type leaves x as drawn. Example: x range
    /// 2 to 4, DIRECTION LEFT and a draw of 3 give x = -3.
    /// </summary>
    public Vector3 GetRandomVector(Directional directionalType, System.Object param)
    {
        Vector3 retValue = Vector3.zero;
        float randomX = Random.Range(forceRange.xMin, forceRange.xMax);
        float randomY = Random.Range(forceRange.yMin, forceRange.yMax);
         
        switch (directionalType)
        {
            case Directional.CENTRAL:
                randomX = Random.Range(0, forceRange.xMax);
                float direction = (Random.value <= 0.5f ? -1f : 1f);
                randomX *= direction;
                break;            
            case Directional.DIRECTION:
                if (param is UnitDirection)
                {
                    var dir = (UnitDirection)param;
                    if (dir == UnitDirection.LEFT)
                    {
                        randomX *= -1;
                    }
                }
                break;
            case Directional.VECTOR:
                if (param is Vector3)
                {
                    if (((Vector3)param).x < 0)
                    {
                        randomX *= -1;
                    }
                }
                break;
        }
        retValue.x = randomX;
        retValue.y = randomY;
        retValue.z = 0;

        return retValue;
    }
    public void Shoot(Directional type) {
        Shoot(type, null);
    }

    /// <summary>
    /// LoadGuts must run first, because the velocity below divides by each piece's weight. Example:
    /// a drawn vector (4, 6), forceFactor 1 and weight 2 give a starting velocity of (2, 3).
    /// </summary>
    public void Shoot(Directional type, System.Object param) {

        LoadGuts();
        particleController.gameObject.SetActive(true);

        gameObject.SetActive(true);
        // Wall bouncing stays off until SetCurrentPassageVerticalRange is called after this.
        CheckVerticalRange = false;
        SetParticleControllerRotation(type, param);
        rootTimer.StartTimer(this.lifeTime);
        for (int i = 0; i < particles.Count; i++)
        {            
            if (i < this.particleCount)
            {
                var data = particles[i];
                data.SetState(true);
                data.initialVector = GetRandomVector(type, param);
                data.initialVector = (data.initialVector * forceFactor / data.currentData.weight);
                data.Shoot(transform.position);
            }
            else
            {
                particles[i].SetState(false);
            }
        }
        // Central bursts use a fixed 20 degree cone; other types pick a random angle from
        // directionalAngleRange.
        if (type == Directional.CENTRAL)
        {
            SetRootParticleAngle(20);
        }
        else
        {
            SetRootParticleAngle(Random.Range(directionalAngleRange.min, directionalAngleRange.max));
        }
        rootParticle.gameObject.SetActive(true);

        isUsing = true;
    }
    /// <summary>
    /// Shoots away from currentDirection. SetParticleControllerRotation stores the opposite
    /// direction back into currentDirection, and the velocity below uses that flipped value.
    /// Starting from LEFT, the controller takes the right rotation, currentDirection becomes RIGHT
    /// and the pieces fly with positive x. Each call therefore flips currentDirection again.
    /// </summary>
    public void Shoot()
    {
        LoadGuts();

        gameObject.SetActive(true);
        
        
        CheckVerticalRange = false;
        SetParticleControllerRotation(Directional.DIRECTION, currentDirection == UnitDirection.LEFT ? UnitDirection.RIGHT : UnitDirection.LEFT);
        rootTimer.StartTimer(this.lifeTime);
        for (int i = 0; i < particles.Count; i++)
        {
            if (i < this.particleCount)
            {
                var data = particles[i];
                data.SetState(true);
                data.initialVector = GetRandomVector(Directional.DIRECTION, this.currentDirection);
                data.initialVector = (data.initialVector * forceFactor / data.currentData.weight);
                data.Shoot(transform.position);
            }
            else
            {
                particles[i].SetState(false);
            }
        }
        SetRootParticleAngle(Random.Range(directionalAngleRange.min, directionalAngleRange.max));        
        rootParticle.gameObject.SetActive(true);

        isUsing = true;
    }
    /// <summary>
    /// Steps every piece each physics tick while rootTimer is started. A finished rootTimer
    /// releases the object, but the pieces still run this step. The shot ends only when no piece is
    /// enabled: that stops the timer, frees the instance for the pool and sets forceFactor back to
    /// 1.
    /// </summary>
    void FixedUpdate () {
        if (minTimer.RunTimer())
        {
        }

        if (rootTimer.started) {
            bool effectIsEnd = true;
            if (rootTimer.RunTimer()) {
                SetUsingState(false);
            }
            foreach (var i in particles) {
                i.Execute(rootTimer);
                if (i.IsEnabled)
                {
                    effectIsEnd = false;
                }
            }
            //입자들이 모두 비활성화 되었을 경우
            if (effectIsEnd)
            {
                rootTimer.StopTimer();
                SetUsingState(false);
                SetEffectSize(1f);
            }
        }

    }

    public void SetUsingState(bool state)
    {
        isUsing = state;
        gameObject.SetActive(state);
    }
    void SetParticleControlRotation(Vector3 euler)
    {
        particleController.transform.localRotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// CENTRAL and DIRECTION use the fixed rotations above, and DIRECTION also records the
    /// direction. VECTOR uses the given vector itself as Euler angles in degrees. A param of the
    /// wrong type leaves the rotation unchanged.
    /// </summary>
    public void SetParticleControllerRotation(Directional type, System.Object param)
    {
        switch (type)
        {
            case Directional.CENTRAL:
                SetParticleControlRotation(centralControllerRotation);
                break;
            
            case Directional.DIRECTION:
                if (param is UnitDirection)
                {
                    var dir = (UnitDirection)param;
                    if (dir == UnitDirection.LEFT)
                    {
                        SetParticleControlRotation(unitDirection_Left_Rotation);
                    }
                    else
                    {
                        SetParticleControlRotation(unitDirection_Right_Rotation);
                    }
                    currentDirection = dir;
                }
                break;
                case Directional.VECTOR:
                if (param is Vector3)
                {
                    var dir = (Vector3)param;
                    SetParticleControlRotation(dir);                    
                }
                break;
        }
    }
    /// <summary>
    /// The scale is multiplied, not set, so repeated calls compound: two calls with 2 give four
    /// times the scale. SetEffectDefault resets it to one.
    /// </summary>
    public void SetEffectSize(float size)
    {
      forceFactor = size;
      particleController.localScale *= size;
    }
    public void SetEffectDefault()
    {        
        forceFactor = forceFactorDefault;
        particleController.localScale = Vector3.one;
    }

    /// <summary>
    /// The shape module handle writes the new cone angle through to the root particle system.
    /// </summary>
    public void SetRootParticleAngle(float angle)
    {
        var shape = rootParticle.shape;
        shape.angle = angle;
    }
    
    /// <summary>
    /// 피운동체를
    /// </summary>
    public void LoadGuts() {

        // Draws particleCount random entries, duplicates allowed. Each piece gets its entry's
        // sprite and elastic and keeps the entry itself, whose weight Execute uses and whose
        // sprite MakeTrace uses.
        var dataList = ExplodeGutManager.instance.GetData(particleCount);

        for (int i = 0; i < particleCount; i++)
        {
            var d = dataList[i];
            var p = particles[i];
            var renderer = p.spriteRenderer;
            renderer.sprite = d.sprite;
            p.elasticFactor = d.elastic;
            p.currentData = d;
        }
    }
}
