/*
 * Holds one creature attack's hit chances and damage amounts for physical and mental damage; the
 * empty constructor leaves all four values at zero.
 */
using UnityEngine;

public class CreatureAttackInfo {
    public float physicsProb = 0f;
    public float mentalProb = 0f;
    public int physicsDmg = 0;
    public int mentalDmg = 0;

    public CreatureAttackInfo() { }

    public CreatureAttackInfo(float physicsProb, float mentalProb, int physicsDmg, int mentalDmg) {
        this.physicsProb = physicsProb;
        this.mentalProb = mentalProb;
        this.physicsDmg = physicsDmg;
        this.mentalDmg = mentalDmg;
    }
}
