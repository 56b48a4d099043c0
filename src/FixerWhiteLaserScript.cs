/*
 * Runs FixerWhite's laser. While active it deals LaserDamage once per unit and lays cloud effects
 * along the arcs its pivot points sweep. SetActive(true) creates one EffectMaker per pivot; every
 * SetActive call then re-anchors each maker and spawns a cloud there, and FixedUpdate runs the
 * makers while active. Each maker measures how far its pivot has turned around the owner's unit
 * since the last cloud and spawns one cloud per 10 units of arc. Damage filtering through
 * CheckCollision and GiveDamage mirrors FixerRedLaser.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerWhiteLaserScript : MonoBehaviour
{
    public FixerWhite script { get; set; }
    public CreatureModel Model { get { return script.model; } }

    /// <summary>
    /// Points on the laser that each get an EffectMaker; their world positions decide where cloud
    /// trails are laid.
    /// </summary>
    public GameObject[] pivots;

    bool isActive = false;
    /// <summary>
    /// Reset only in Awake, so a unit hit once is not hit by this laser again during this object's
    /// life.
    /// </summary>
    List<UnitModel> damaged = new List<UnitModel>();
    List<EffectMaker> makers = new List<EffectMaker>();

    DamageInfo dmg { get { return FixerWhite.LaserDamage; } }

    void Awake()
    {
        damaged = new List<UnitModel>();
        isActive = false;
    }

    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            foreach (GameObject pivot in pivots)
            {
                EffectMaker eff = new EffectMaker(pivot, script, gameObject);
                makers.Add(eff);
            }
        }

        // Each maker is re-anchored to its pivot's current position before spawning, so the trail
        // starts where the laser is now rather than where the maker was created.
        foreach(EffectMaker eff in makers)
        {
            eff.SetPosition();
            eff.MakeEffect();
        }

        this.isActive = isActive;
    }

    public void CheckCollision(Collider2D collision)
    {
        if (isActive == false)
            return;


        UnitMouseEventTarget mouseEvent = collision.GetComponent<UnitMouseEventTarget>();
        if (mouseEvent == null) return;

        MonoBehaviour obj = mouseEvent.target;
        if (obj == null) return;

        if (obj.GetComponent<OfficerUnit>() != null) 
        {
            OfficerModel model = obj.GetComponent<OfficerUnit>().model;
            if (model.IsDead()) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<AgentUnit>() != null) 
        {
            AgentModel model = obj.GetComponent<AgentUnit>().model;
            if (model.IsDead()) return;
            if (!model.IsAttackTargetable()) return;
            GiveDamage(model);
        }

        else if (obj.GetComponent<CreatureUnit>() != null) 
        {
            CreatureModel model = obj.GetComponent<CreatureUnit>().model;
            if (model.hp <= 0) return;
            if (model.script is FixerCreature) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<ChildCreatureUnit>() != null) 
        {
            ChildCreatureModel model = obj.GetComponent<ChildCreatureUnit>().Model;
            if (model.hp <= 0) return;
            if (!model.IsAttackTargetable()) return;
            GiveDamage(model);
        }
    }

    void GiveDamage(UnitModel unit)
    {
        if (CheckDamageTarget(unit)) return;

        damaged.Add(unit);
        unit.TakeDamage(Model, dmg);
    }

    bool CheckDamageTarget(UnitModel unit)
    {
        bool check = false;
        foreach(UnitModel m in damaged)
        {
            if(m == unit)
            {
                check = true;
                break;
            }
        }

        return check;
    }

    private void FixedUpdate()
    {
        if (isActive == false) return;
        
        foreach(EffectMaker eff in makers)
        {
            eff.Run();
        }
    }

    class EffectMaker
    {
        const string _effectSrc = "Effect/Creature/FixerWhite/FixerWhiteCloud";
        /// <summary>
        /// Arc length in world units that must be swept before the next cloud.
        /// </summary>
        const float _makeEffectDist = 10.0f;

        GameObject pivot;
        FixerWhite script;
        GameObject laser;

        /// <summary>
        /// Pivot offset from the owner's unit position at the last cloud, kept relative so the
        /// rotation happens about the unit.
        /// </summary>
        Vector3 oldPos = Vector3.zero;
        Vector3 modelPos = Vector3.zero;
        UnitDirection dir = UnitDirection.RIGHT;

        public EffectMaker(GameObject pivot, FixerWhite script, GameObject laser)
        {
            this.pivot = pivot;
            this.script = script;
            this.laser = laser;
            SetPosition();
        }

        public GameObject MakeEffect()
        {
            // Each cloud is a new prefab under the current effect layer, placed at the stored
            // offset plus the unit position captured in SetPosition.
            GameObject clone = Prefab.LoadPrefab(_effectSrc);
            clone.transform.SetParent(EffectLayer.currentLayer.transform);
            clone.transform.position = oldPos + modelPos;

            FixerWhiteCloudScript fixerWhiteCloud = clone.GetComponent<FixerWhiteCloudScript>();
            // Set so the cloud's Model and damage source resolve to this FixerWhite.
            fixerWhiteCloud.script = script;
            return clone;
        }

        public void MakeEffect_Linear()
        {   
            // Measured against the unit position captured in SetPosition, not the unit's live
            // position.
            Vector3 newPos = pivot.transform.position - modelPos;
            
            Vector3 eulerAngles = laser.transform.rotation.eulerAngles;

            // Vector3.Angle is unsigned and at most 180, so the turning sense comes from dir
            // instead.
            float angle = Vector3.Angle(oldPos, newPos);
            float radius = newPos.magnitude;
            float arcLen = Mathf.PI * radius * 2 * angle / 360;
            // Example: with radius 20, a 30 degree turn gives an arc of about 10.47, so count is
            // 1. Below about 28.6 degrees no cloud is made and oldPos stays put, so the angle
            // keeps building up.
            int count = (int)System.Math.Truncate(arcLen / _makeEffectDist);

            if (count > 0)
            {
                // oldPos advances by the whole angle over count steps. Clouds are therefore spaced
                // arcLen/count apart, at least 10 units, and no remainder carries over.
                float diff = angle / count;
                // A RIGHT-facing owner rotates about Vector3.back, any other facing about forward.
                Vector3 axis = (dir == UnitDirection.RIGHT) ? Vector3.back : Vector3.forward;

                for (int i = 0; i < count; i++)
                {
                    // Rotating the offset keeps its length, so clouds stay on the circle of the
                    // old radius even if the pivot's distance from the unit changed.
                    oldPos = Quaternion.AngleAxis(diff, axis) * oldPos;
                    MakeEffect();
                }
            }
        }

        public void Run()
        {
            MakeEffect_Linear();
        }
        public void SetPosition()
        {
            // Captures the unit position, pivot offset and facing at one moment; MakeEffect_Linear
            // measures later pivot positions against this same unit position.
            modelPos = script.Unit.gameObject.transform.position;
            oldPos = pivot.transform.position - modelPos;
            dir = script.model.GetDirection();
        }
    }
}
