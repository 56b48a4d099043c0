/*
 * Spawns the stat-addition particle prefab at the local origin of a parent transform and tints its
 * particles with the color that UIColorManager gives for the stat type.
 */
using UnityEngine;

public class StatAdditionEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps;

    public static StatAdditionEffect MakeEffect(RwbpType type, Transform parent) {
        string path = "Effect/StatAddition";
        GameObject go = Prefab.LoadPrefab(path);

        var script = go.GetComponent<StatAdditionEffect>();
        go.transform.SetParent(parent, false);
        go.transform.localPosition = Vector3.zero;

        var m = script.ps.main;
        var sc = m.startColor;
        sc.color = UIColorManager.instance.GetRWBPTypeColor(type);
        m.startColor = sc;

        return script;
    }

}
