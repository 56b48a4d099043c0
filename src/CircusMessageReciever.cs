/*
 * Stores four callbacks set by CircusDawnAnim and forwards each of Explosion, Teleport,
 * EndTeleport and MakeParticle to its own callback. A callback that was never set makes its
 * trigger do nothing.
 */
using UnityEngine;

public class CircusMessageReciever : AnimatorEventHandler
{
	EventDelegate _explosionEvent;
	EventDelegate _teleportEvent;
	EventDelegate _endTeleportEvent;
	EventDelegate _particleEvent;

	/// <summary>
	/// Setting again replaces the previous callback rather than adding to it.
	/// </summary>
	public void SetExplosionEvent(EventDelegate e)
	{
		_explosionEvent = e;
	}

	public void SetTeleportEvent(EventDelegate e)
	{
		_teleportEvent = e;
	}

	public void SetEndTeleportEvent(EventDelegate e)
	{
		_endTeleportEvent = e;
	}

	public void SetParticleEvent(EventDelegate e)
	{
		_particleEvent = e;
	}

	public void Explosion()
	{
		if(_explosionEvent != null)
			_explosionEvent();
	}

	public void Teleport()
	{
		if(_teleportEvent != null)
			_teleportEvent();
	}

	public void EndTeleport()
	{
		if(_endTeleportEvent != null)
			_endTeleportEvent();
	}

	public void MakeParticle()
	{
		if(_particleEvent != null)
			_particleEvent();
	}

}
