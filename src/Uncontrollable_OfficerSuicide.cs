/*
 * Puts an officer into panic, with his action stopped, a panic face and the panic animation. After
 * a random 2 to 5 scaled seconds it kills him with the PANIC_SUICIDE_OFFICER death type. Before
 * calling Die it registers OnOfficerAnimEvent, so animation event 100 plays the gunshot sound and
 * a muzzle effect attached to the unit.
 */
using System;
using UnityEngine;

public class Uncontrollable_OfficerSuicide : UncontrollableAction
{
    private OfficerModel actor;
    private float _suicideTime;
    private float _elapsedTime;

    public Uncontrollable_OfficerSuicide(OfficerModel om)
    {
        actor = om;
    }

    public override void Init()
    {
        base.Init();
        // The float Random.Range includes both ends, so the delay lies between 2 and 5 seconds.
        _suicideTime = UnityEngine.Random.Range(2f, 5f);
        _elapsedTime = 0;
        actor.StopAction();
        actor.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
        actor.SetPanicAnim(true);
    }

    public override void Execute()
    {
        base.Execute();
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime > _suicideTime)
        {
            actor.GetWorkerUnit().SetDeadType(DeadType.PANIC_SUICIDE_OFFICER);
            // The handler is set before Die so that the death animation's events reach it.
            actor.GetWorkerUnit().animEventHandler.SetAnimEvent(OnOfficerAnimEvent);
            actor.Die();
        }
    }


    public void OnOfficerAnimEvent(int i)
    {
        // Only event 100 is handled; other event numbers are ignored.
        switch (i)
        {
            // 사무직 발포
            case 100:
                GunFire();
                break;
        }
    }

    private void GunFire()
    {
        SoundEffectPlayer.PlayOnce("Weapons/officerGun", actor.GetCurrentViewPosition());

        // 총 발포 이펙트를 플레이합니다.
        GameObject effect = Prefab.LoadPrefab("Effect/OfficerSuicide");
        // The effect is parented to the unit with a zeroed local transform, so it follows the
        // officer.
        effect.transform.SetParent(actor.GetWorkerUnit().gameObject.transform);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
        effect.transform.localScale = Vector3.one;
    }
}
