/*
 * Places an elevator passage under its passage object and moves the elevator visual each physics
 * step to match the model.
 */
using UnityEngine;

public class ElevatorPassageObject : MonoBehaviour
{
    [HideInInspector]
    public ElevatorPassageModel model;

    public ElevatorObject elevator;

    public bool shouldSefiraCheck;

    public float top = 3f;

    public float bottom = -3.5f;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void Init(ElevatorPassageModel model, PassageObject passageObj)
    {
        this.model = model;
        // Set before parenting so that, with worldPositionStays false, this value becomes the
        // offset from the passage.
        gameObject.transform.localPosition = model.GetNode().GetPosition() - passageObj.transform.localPosition ;
        gameObject.transform.SetParent(passageObj.transform, false);
    }

    private void FixedUpdate()
    {
        if (model == null)
            return;

        // Converts the model's elevator position into this object's local space by taking away its
        // own offset and the attached passage's position.
        elevator.transform.localPosition = model.GetElevatorPosition() -
            transform.localPosition - model.GetNode().GetAttachedPassage().position;
    }
}
