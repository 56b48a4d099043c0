/*
 * Gives the wearer extra battle stat and fixed R, W, B, P defense values while they are in the
 * camera view. OnStageStart builds a sensor prefab under the worker's unit through SetCamera, and
 * OnStageRelease destroys it. Each fixed update adds or removes a LOOKATME_ARMOR buf to match
 * IsInCamera.
 */
using System;

using CreatureCameraUtil;

public class LookAtMeArmor : EquipmentScriptBase
{
    const int _justiceBuf = 10;

    /// <summary>
    /// Null before SetCamera and after RemoveCamera, and IsInCamera then reports not visible.
    /// </summary>
    CreatureCameraUtil.CreatureCameraUtil cameraUtil = null;
    WorkerModel owner = null;

    UnityEngine.GameObject cameraSensor = null;

    public LookAtMeArmor()
    {

    }

    public override void OnEquip(UnitModel actor)
    {
        base.OnEquip(actor);
        owner = model.owner as WorkerModel;
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        SetCamera();

    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        RemoveCamera();
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();

        if (owner == null)
            owner = model.owner as WorkerModel;

        if (IsInCamera())
        {
            WorkerModel owner = model.owner as WorkerModel;
            // This check and ONLY_ONE keep a single buf, and the float.MaxValue duration means
            // only the else branch below removes it.
            if (!owner.HasUnitBuf(UnitBufType.LOOKATME_ARMOR))
            {
                UnitStatBuf buf = new UnitStatBuf(float.MaxValue,UnitBufType.LOOKATME_ARMOR);
                buf.duplicateType = BufDuplicateType.ONLY_ONE;

                buf.primaryStat.battle += _justiceBuf;
                owner.AddUnitBuf(buf);
            }
        }
        else
        {

            WorkerModel owner = model.owner as WorkerModel;
            if (owner.HasUnitBuf(UnitBufType.LOOKATME_ARMOR))
            {
                owner.RemoveUnitBuf(owner.GetUnitBufByType(UnitBufType.LOOKATME_ARMOR));
            }
        }
    }

    bool IsInCamera()
    {
        if (cameraUtil == null)
        {
            return false;
        }

        // While the game is stopped the wearer counts as out of view, so the buf is dropped and
        // base defense applies.
        if (GameManager.currentGameManager.state == GameState.STOP)
        {
            return false;
        }

        bool ret = false;
        try
        {
            ret = cameraUtil.CheckCamera();
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log(e);
            RemoveCamera();
            SetCamera();
            ret = cameraUtil.CheckCamera();
        }

        return ret;
    }

    
    public override DefenseInfo GetDefense(UnitModel actor)
    {
        if (IsInCamera())
        {
            // Copy makes the fixed values below change only the returned object, not the base
            // DefenseInfo.
            DefenseInfo defense = base.GetDefense(actor).Copy();

            defense.R = 0.8f;
            defense.W = 0.5f;
            defense.B = 0.8f;
            defense.P = 1.5f;

            return defense;
        }

        return base.GetDefense(actor);
    }

    void SetCamera()
    {
        cameraSensor = Prefab.LoadPrefab("Agent/AgentCameraUtil");
        // owner must already be set by OnEquip or OnFixedUpdate; the identity local transform
        // keeps the sensor on the wearer.
        cameraSensor.transform.SetParent(owner.GetWorkerUnit().gameObject.transform);

        cameraSensor.transform.localScale = UnityEngine.Vector3.one;
        cameraSensor.transform.localPosition = UnityEngine.Vector3.zero;
        cameraSensor.transform.localRotation = UnityEngine.Quaternion.identity;

        CreatureCameraUtil_Inspector script = cameraSensor.GetComponentInChildren<CreatureCameraUtil_Inspector>();
        cameraUtil = new CreatureCameraUtil.CreatureCameraUtil(model.owner, script);
    }

    void RemoveCamera()
    {
        // Both fields end up null even if Destroy throws, so later checks see no camera.
        try
        {
            UnityEngine.Object.Destroy(cameraSensor);
            cameraUtil = null;
            cameraSensor = null;
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log(e);
            cameraUtil = null;
            cameraSensor = null;
        }
        
    }
}
