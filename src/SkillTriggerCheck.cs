/*
 * Keeps trigger lists for entering a room, leaving it and all triggers, plus the creature script
 * and its runtime type. OnActivated notifies each trigger in the combined list.
 */
using System;
using System.Collections.Generic;

public class SkillTriggerCheck {
    public List<SkillTrigger> onEnterRoom;
    public List<SkillTrigger> onExitRoom;
    public List<SkillTrigger> total;

    private CreatureBase script;
    private Type creatureBaseType;

    public SkillTriggerCheck() {
        onEnterRoom = new List<SkillTrigger>();
        onExitRoom = new List<SkillTrigger>();
        total = new List<SkillTrigger>();
    }

    public void SetScript(CreatureBase script) {
        this.script = script;
        // GetType returns the script's concrete subclass, not CreatureBase.
        this.creatureBaseType = this.script.GetType();
        return;
    }

    public void roomEnterCheck(UseSkill skill) {
        // Asks each room-entry trigger, in list order, whether this skill activates it.
        int num = this.onEnterRoom.Count;
        for (int i = 0; i < num; i++) {
            SkillTrigger skillTrigger = this.onEnterRoom[i];
            if (skillTrigger.isActivated(skill)) {
            }
        }
    }

    public void OnActivated() {
        foreach (SkillTrigger item in total) {
            item.OnSkillActivated();
        }
        return;
    }
}
