/*
 * A MonoBehaviour whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

public class ResearcherNoteAnim : MonoBehaviour
{
	void Start()
	{
		
	}

	void Update()
	{
		
	}
}
