/*
 * Holds three animator references and a down flag; Update does nothing.
 */
using UnityEngine;

public class EMover : MonoBehaviour
{
	public Animator a1;
	public Animator a2;
	public Animator a3;

	bool down = true;

	void Update ()
	{
	}

}
