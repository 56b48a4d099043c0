/*
 * Presents the Geburah boss. It maps boss phases to the head and eye objects shown, turns script
 * requests into animator triggers, and forwards animator events back to the core script. A target
 * marker is moved onto the effect layer and follows the current target on every physics step.
 * After each frame the text canvas is rescaled so its world scale stays what it was at setup.
 * SetScript must run first, because it records that reference scale and every forwarded event goes
 * through the script.
 */
using System.Collections.Generic;
using DeadEffect;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GeburahCoreAnim : CreatureAnimEventCalled
{
    private GeburahCoreScript _script;
    public GeburahCoreScript Script => _script;

    public GameObject EyeTrail;
    public GameObject[] EyeRenderer;
    
    public AnimatorEventHandler _eventHandler;

    [Header("UniqueText")]
    public Canvas GeburahCanvas;
    public GameObject TextObject;

    [Header("HeadRenderer")] 
    public SpriteRenderer[] headRenderer;
    
    public GameObject _lastEffect;

    [Header("ProjectileRelated")]
    public Transform LeftHandFollower;
    public Transform RightHandFollower;
    public Transform DangoFollower;
    public Transform DangoNear;
    
    /// <summary>
    /// World scale of the text canvas, taken in SetScript. LateUpdate scales the canvas back to
    /// this value.
    /// </summary>
    private Vector3 initLossyScale = Vector3.one;

    public SpriteRenderer _currentTargetMark;
    private UnitModel _currentTarget;

    [Header("DeadEffect")] 
    public List<WorkerPartRenderer> partRenderers;

    public AnimationCurve bloodyTreeCurve;

    [Header("TextCanvas")]
    public Color _textInner;

    public Color _textOutter;

    public GameObject[] ketherAttached;

    public void SetScript(GeburahCoreScript coreScript)
    {
        _script = coreScript;
        
        SetPhase(GeburahBoss.GeburahPhase.START);
        _eventHandler.SetAnimEvent(OnEventCalled);
        _eventHandler.SetDamageEvent(OnDamage);
        _eventHandler.SetAttackEndEvent(OnAttackEnd);
        
        // Reparenting to the effect layer lets the marker follow the target without inheriting the
        // boss's transform.
        _currentTargetMark.transform.SetParent(EffectLayer.currentLayer.transform);
        _currentTargetMark.transform.localScale = Vector3.one;
        _currentTargetMark.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _currentTargetMark.gameObject.SetActive(false);
        _lastEffect.SetActive(false);
        initLossyScale = GeburahCanvas.transform.lossyScale;
        
        // No eye object has index -1, so every eye is hidden.
        SetEye(-1);
    }

    public void SetTarget(UnitModel target)
    {
        _currentTarget = target;
        // The mark is only shown or hidden here. Its position is set in FixedUpdate, so a newly
        // shown mark keeps its previous position until the next physics step.
        if (_currentTarget == null)
        {
            _currentTargetMark.gameObject.SetActive(false);
        }
        else
        {
            if (!_currentTargetMark.gameObject.activeInHierarchy)
            {
                _currentTargetMark.gameObject.SetActive(true);
            }
        }
    }
    
    public void OnEventCalled(int i)
    {
        Script.OnAnimEventCalled(i);
    }

    public void OnDamage()
    {
        Script.OnDamage();
    }

    public void OnAttackEnd()
    {
        Script.OnAttackEnd();
    }

    public void KetherAttach()
    {
        foreach (var attached in ketherAttached)
        {
            // AddComponent adds a new instance on every call, so calling KetherAttach twice stacks
            // two effects on each object.
            var fx = attached.AddComponent<_FX_CompressionFX_Spine>();
            fx.Max = 7;
        }
    }

    public void SetPhase(GeburahBoss.GeburahPhase phase)
    {
        var skipPhase = 1;
        int headIndex = (int)phase - skipPhase;
        
        //init
        if (headIndex < 0)
        {
            headIndex = 0;
        }
        
        //3 & 4는 phase 인덱스 초과 부분
        if (headIndex >= headRenderer.Length)
        {
            headIndex = headRenderer.Length - 1;
        }
        
        // Heads follow the phase: START and P1 use head 0, P2 uses 1, P3 uses 2, and P4 and END
        // use 3. Eyes 0 to 2 light up from P2 to P4. START and P1 leave the eyes unchanged, and
        // END hides them all.
        switch (phase)
        {
            case GeburahBoss.GeburahPhase.START:
                EyeTrail.SetActive(false);
                SetHead(0);
                break;
            case GeburahBoss.GeburahPhase.P1:
                EyeTrail.SetActive(false);
                SetHead(0);
                break;
            case GeburahBoss.GeburahPhase.P2:
                EyeTrail.SetActive(true);
                SetEye(0);
                SetHead(1);
                break;
            case GeburahBoss.GeburahPhase.P3:
                EyeTrail.SetActive(true);
                SetEye(1);
                SetHead(2);
                break;
            case GeburahBoss.GeburahPhase.P4:
                EyeTrail.SetActive(true);
                SetEye(2);
                SetHead(3);
                _lastEffect.SetActive(true);
                break;
            case GeburahBoss.GeburahPhase.END:
                _lastEffect.SetActive(false);
                EyeTrail.SetActive(false);
                SetEye(-1);
                SetHead(3);
                break;
        }
    }

    private void SetHead(int index)
    {
        // Exactly one head is shown. Both the GameObject and the renderer are toggled, so an index
        // outside the array hides every head.
        for (int i = 0; i < headRenderer.Length; i++)
        {
            if (index == i)
            {
                headRenderer[i].gameObject.SetActive(true);
                headRenderer[i].enabled = true;
            }
            else
            {
                headRenderer[i].gameObject.SetActive(false);
                headRenderer[i].enabled = false;
            }
        }
    }
    
    private void SetEye(int index)
    {
        for (int i = 0; i < EyeRenderer.Length; i++)
        {
            if (index == i)
            {
                EyeRenderer[i].gameObject.SetActive(true);
            }
            else
            {
                EyeRenderer[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnStartAttack(int attackType)
    {
        // AttackType is set before the trigger, so the transition taken on Attack reads the new
        // value.
        animator.SetInteger("AttackType", attackType);
        animator.SetTrigger("Attack");
    }

    public void OnTeleportStart()
    {
        animator.SetTrigger("TeleportStart");
    }

    public void OnTeleportEnd()
    {
        animator.SetTrigger("TeleportEnd");
    }

    public void OnThrowBloodyTree()
    {
        animator.SetTrigger("Spear");
    }

    public void OnRunningEnd()
    {
        animator.SetTrigger("AttackEnd");
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        animator.SetTrigger("Dead");
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (_currentTarget != null)
        {
            var position = _currentTarget.GetCurrentViewPosition();
            // Marker size and height follow the target's node scale. At currentScale 1 the scale
            // is 1.3, and the mark sits 1.3 × 2.8 = 3.64 above the view position and 2 lower on z.
            var scale = (Vector3.one * 1.3f) * _currentTarget.GetMovableNode().currentScale;
            position.y += scale.y * 2.8f;
            position.z -= 2f;
            
            _currentTargetMark.transform.position = position;
            _currentTargetMark.transform.localScale = scale;
        }
    }

    public WorkerPartRenderer GetPartRenderer(BloodyTreeDeadScript.GeneratbleRegion region)
    {
        // The arms are crossed: the left arm reads entry 2 and the right arm entry 1. Both legs
        // share entry 3, and any other region uses entry 4, so the list needs at least five
        // entries.
        switch (region)
        {
            case BloodyTreeDeadScript.GeneratbleRegion.HEAD:
                return partRenderers[0];
            case BloodyTreeDeadScript.GeneratbleRegion.LEFTARM:
                return partRenderers[2];
            case BloodyTreeDeadScript.GeneratbleRegion.RIGHTARM:
                return partRenderers[1];
            case BloodyTreeDeadScript.GeneratbleRegion.LEFTLEG:
                return partRenderers[3];
            case BloodyTreeDeadScript.GeneratbleRegion.RIGHTLEG:
                return partRenderers[3];
            default:
                return partRenderers[4];
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        // Divides out any scaling the parents have applied since SetScript. If the canvas world
        // scale grows from 1 to 2, each ratio is 0.5, and halving the local scale restores a world
        // scale of 1.
        var currentLossyScale = GeburahCanvas.transform.lossyScale;
        float scaleXRatio = initLossyScale.x / currentLossyScale.x;
        float scaleYRatio = initLossyScale.y / currentLossyScale.y;
        float scaleZRatio = initLossyScale.z / currentLossyScale.z;
        
        var localScale = GeburahCanvas.transform.localScale;
        localScale.x *= scaleXRatio;
        localScale.y *= scaleYRatio;
        localScale.z *= scaleZRatio;
        GeburahCanvas.transform.localScale = localScale;
    }

    public void MakeGeburahText(string text)
    {
        var res = SefiraBossDescUI.GenDesc(text, _textInner, _textOutter, GeburahCanvas, 0.1f);
        res.baseScript = Script.BossBase;
        res.SetEnableTime(1.2f);
        res.SetActivateTime(0.5f);
        // The two-argument Vector3 sets z to 0 along with halving x and y.
        res.transform.localScale = new Vector3(0.5f, 0.5f);
    }

    public override void SoundMake(string src)
    {
        Script.MakeSound(src);
    }
}
