/*
 * Destroys this object once destroyTime seconds have passed, or earlier if a worker target has
 * died.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class KnightOfDespairSwordDestory : MonoBehaviour
{
    public UnitModel target;
    public float destroyTime = 1f;
    private float elapsedTime = 0;
    private void FixedUpdate()
    {
        elapsedTime += Time.deltaTime;
        // Targets that are not workers end only by time.
        if (target is WorkerModel && (target as WorkerModel).IsDead())
        {
            Destroy(gameObject);
        }
        if (elapsedTime > destroyTime)
        {
            Destroy(gameObject);
        }
    }
}
