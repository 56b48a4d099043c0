/*
 * A MonoBehaviour with empty Start and Update methods, so it adds no behavior.
 */
using UnityEngine;
using CreatureGenerate;

public class SceneTester : MonoBehaviour
{

	void Start ()
    {
    }
	
	void Update ()
    {
    }
}
