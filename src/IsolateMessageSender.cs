/*
 * Fires a serialized UnityEvent whenever InvokeMessage is called; Start and Update do nothing.
 */
using UnityEngine;

public class IsolateMessageSender : MonoBehaviour
{
	public UnityEngine.Events.UnityEvent _event = new UnityEngine.Events.UnityEvent();

	public void InvokeMessage()
	{
		_event.Invoke();
	}

	public void Start()
	{
	}

	public void Update()
	{
	}
}
