/*
 * Keeps a door's Animator in step with its model's openMotion flag: Init places the door under its
 * passage, and each physics tick sets the animator's opened flag only when that flag differs from
 * the cached state.
 */
using UnityEngine;

public class PassageDoor : MonoBehaviour
{
	public DoorObjectModel model;
	public Animator animator;

	private bool closed;
    
	// Start is called before the first frame update
	void Start()
	{
		closed = !model.openMotion;
		UpdateDoor();
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void Init(DoorObjectModel model, PassageObject passage)
	{
		this.model = model;

		// init localPosition
		Vector3 posVect = model.position;
		// The offset from the passage's position becomes the local position, which SetParent with
		// false then keeps.
		transform.localPosition = posVect - passage.model.position;

		transform.SetParent(passage.transform, false);

		closed = !model.openMotion;
		UpdateDoor();
	}

	void FixedUpdate()
	{
		bool isClosed = !model.openMotion;
		if (isClosed != closed)
		{
			closed = isClosed;
			UpdateDoor();
		}
	}

    
	private void UpdateDoor()
	{
		if (closed)
		{
			CloseDoor();
		}
		else
		{
			OpenDoor();
		}
	}
    
	public void CloseDoor()
	{
		if (animator != null && animator.isActiveAndEnabled)
			animator.SetBool("opened", false);
	}

	public void OpenDoor()
	{
		if (animator != null && animator.isActiveAndEnabled)
			animator.SetBool("opened", true);
	}
}
