/*
 * Spawns the stat-subtraction particle prefab at a parent's local origin and sets the start color
 * of new particles to the stat type's color from UIColorManager.
 */
using UnityEngine;

public class StatSubtractionEffect : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem ps;

    public static StatSubtractionEffect MakeEffect(RwbpType type, Transform parent) {
        string path = "Effect/StatSubtraction";
        GameObject go = Prefab.LoadPrefab(path);

        var script = go.GetComponent<StatSubtractionEffect>();
        go.transform.SetParent(parent, false);
        go.transform.localPosition = Vector3.zero;

        var m = script.ps.main;
        var sc = m.startColor;
        sc.color = UIColorManager.instance.GetRWBPTypeColor(type);
        m.startColor = sc;

        return script;
    }
}
