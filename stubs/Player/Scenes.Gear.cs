// The stand-in player's scene table, part 14: gear.
using System;
using System.Linq;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterGear()
        {
            // The record's row of a creature's own attack (a creature with gear to make may have one).
            Prefabs["Prefabs/UIComponent/CreatureInfo/DamageSlot"] = "CreatureInfo.CreatureInfoEscapePatternSlot";
            // What the gear's scripts load as they act: the bullet, the projectile and the wearer's camera sensor.
            Prefabs["Prefabs/Effect/Invoke/DamageInfo/FreischutzWeaponBullet"] = "FreischutzWeaponBullet";
            Prefabs["Prefabs/Effect/Agent/SlimeGirlWeaponProjectile"] = "SlimeGirlWeaponProjectile";
            Prefabs["Prefabs/Agent/AgentCameraUtil"] = "CreatureCameraUtil.CreatureCameraUtil_Inspector";
            // The bullet and its ring.
            RootParts[typeof(FreischutzWeaponBullet)] = c => Fill(c, c.transform, 0);
            // The projectile's effect carries a kinematic trigger, as high as a department's passage, that tells the
            // projectile whom it touches.
            RootParts[typeof(SlimeGirlWeaponProjectile)] = c =>
            {
                var projectile = (SlimeGirlWeaponProjectile)c;
                Fill(projectile, projectile.transform, 0);
                var hit = Part<Transform>(projectile._effect, "Collider").gameObject.AddComponent<SlimeGirlWeaponProjectileCollider>();
                hit.root = projectile;
                Trigger(hit, null).size = new Vector2(1f, 6f);
            };
            // The inventory's owner slot prefab holds the requirement layout an empty slot shows.
            var items = RootParts[typeof(Inventory.InventoryItemController)];
            RootParts[typeof(Inventory.InventoryItemController)] = c =>
            {
                items(c);
                ((Inventory.InventoryItemController)c).ownerSlotPrefab.HasRequireComponents = true;
            };
            // A gear slot's block text stands in its block, which the record hides once the observation level opens the gear.
            RootParts[typeof(CreatureInfo.CreatureInfoEquipmentRoot)] = c =>
            {
                var gear = (CreatureInfo.CreatureInfoEquipmentRoot)c;
                foreach (var slot in new CreatureInfo.EquipSlot[] { gear.WeaponSlot, gear.ArmorSlot, gear.GiftSlot }) StandIn(slot.BlockControl.transform, slot.BlockText);
            };
            // The agent window's gift slots, one a body region.
            var agentWindow = RootParts[typeof(AgentInfoWindow)];
            RootParts[typeof(AgentInfoWindow)] = c =>
            {
                agentWindow(c);
                var window = (AgentInfoWindow)c;
                window.GiftSlots = Parts<InGameUI.AgentGiftSlot>(window.normalRoot.transform, "GiftSlot", Enum.GetValues(typeof(EGOgiftAttachRegion)).Length);
                for (int i = 0; i < window.GiftSlots.Length; i++)
                {
                    var slot = window.GiftSlots[i];
                    slot.region = i;
                    slot.LockButton.image = Part<UnityEngine.UI.Image>(slot.transform, slot.LockButton.name);
                }
            };
        }
    }
}
