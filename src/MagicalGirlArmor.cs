/*
 * Shows a ribbon sprite on the wearer during a stage. OnEquip caches the owner, and OnStageStart
 * builds the ribbon through GenRibbon. OnStageRelease destroys the ribbon and clears the field so
 * the next stage builds a new one, and OnRelease destroys any ribbon still present.
 */
using System;

public class MagicalGirlArmor : EquipmentScriptBase
{

    UnityEngine.GameObject ribbon;

    public const string src = "Sprites/Worker/Accessary/MagicalGirl_Ribbon";
    WorkerModel owner = null;

     

    public MagicalGirlArmor()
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
        // The null check stops a second ribbon from being built if stage start fires again before
        // release.
        if(ribbon == null)
        {
            ribbon = GenRibbon();
        }
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        UnityEngine.Object.Destroy(ribbon);
        ribbon = null;
    }

    public override void OnRelease()
    {
        base.OnRelease();
        if(ribbon != null)
        {
            UnityEngine.Object.Destroy(ribbon);
        }
    }

    UnityEngine.GameObject GenRibbon()
    {
        UnityEngine.GameObject ribbon = new UnityEngine.GameObject("MagcialGirl Ribbon");
        UnityEngine.SpriteRenderer renderer = ribbon.AddComponent<UnityEngine.SpriteRenderer>();
        UnityEngine.Sprite sprite = UnityEngine.Resources.Load<UnityEngine.Sprite>(src);
        renderer.sprite = sprite;


        // Depends on owner from OnEquip; a null owner throws here.
        WorkerUnit unit = owner.GetWorkerUnit();
        ribbon.transform.localRotation = UnityEngine.Quaternion.Euler(UnityEngine.Vector3.zero);

        // Parenting to the RIBBORN gift position makes the ribbon follow the worker sprite, with
        // the offset below in that point's local space.
        UnityEngine.Transform hairPin = unit.spriteSetter.GetGiftPos(EGOgiftAttachRegion.RIBBORN);
        ribbon.transform.SetParent(hairPin);
        ribbon.transform.localPosition = new UnityEngine.Vector3(0.067f, 0.011f, -0.1f);
        ribbon.transform.localScale = UnityEngine.Vector3.one;

        return ribbon;
    }
}
