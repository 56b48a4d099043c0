/*
 * Component on the elevator visual, which ElevatorPassageObject repositions every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElevatorObject : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
