/*
 * A body that plays a worker in a creature's scene (a prefab with its own animator). ShortInit
 * puts it on the worker's view in place of the worker's own puppet and dresses it in the worker's
 * look, without the rest of a worker view.
 */
using UnityEngine;
using WorkerSprite;

public class AgentAnim : MonoBehaviour
{
    public WorkerModel model;
    public WorkerSpriteSetter setter;

    public void ShortInit(WorkerModel model)
    {
        this.model = model;
        WorkerUnit unit = model.GetWorkerUnit();
        if (unit != null)
        {
            transform.SetParent(unit.animRoot, false);
            unit.animChanger.gameObject.SetActive(false);
        }
        setter.Init(model);
        setter.UpdateBasicSpriteSet();
    }
}
