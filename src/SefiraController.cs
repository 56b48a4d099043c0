/*
 * Keeps a static reference to the SefiraController whose Awake ran most recently, so instance
 * stays null until one has woken in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SefiraController : MonoBehaviour 
{
	float wait 	= 10;
	float elapsed;
	
	private static SefiraController _instance;
	
	public static SefiraController instance
	{
		get { return _instance; }
	}
	
	public void Awake()
	{
		_instance = this;
	}
}
