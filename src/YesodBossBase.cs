/*
 * Yesod's core suppression: while it runs the screen's UI is seen through the boss camera
 * (YesodBossCameraScript, from its prefab), which pixelates what the UI camera draws; it goes with
 * the suppression. The squads' name labels hide meanwhile (RabbitUnitUI).
 */
using UnityEngine;

public class YesodBossBase : SefiraBossBase
{
    public const string cameraSrc = "Effect/SefiraBoss/YesodBossCamera";

    private YesodBossCameraScript _cameraScript;

    public YesodBossBase() : base(SefiraEnum.YESOD)
    {
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        _cameraScript = Prefab.LoadPrefab(cameraSrc).GetComponent<YesodBossCameraScript>();
        _cameraScript.Init(UIActivateManager.instance.UICamera);
    }

    public override void OnStageRelease()
    {
        if (_cameraScript != null)
        {
            Camera uiCam = _cameraScript.uiCam;
            uiCam.targetTexture = null;
            Object.Destroy(_cameraScript.filter);
            Object.Destroy(_cameraScript.gameObject);
            _cameraScript = null;
        }
        base.OnStageRelease();
    }
}
