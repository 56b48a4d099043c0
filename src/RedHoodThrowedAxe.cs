/*
 * Flies an axe from a reference transform to a map node, damaging units it touches, then parks and
 * hides it. SetScript runs first; OnThrow starts a flight whose arrival timer moves the axe and
 * closes the damage window, after which a five-second disable timer hides it and notifies the
 * owner.
 */
using UnityEngine;

public class RedHoodThrowedAxe : MonoBehaviour
{
	private Timer _arrivalTimer = new Timer();

	private Timer _disableTimer = new Timer();

	private const float standardDist = 20f;

	public MapNode destNode;

	private RedHood _redHood;

	private Transform _axeRef;

	public Animator Animator;

	private float _lifeTime;

	private Vector3 start;

	private Vector3 end;

	private bool _isDamageEnabled;

	public RedHood RedHood => _redHood;

	public bool IsDamageEnabled
	{
		get
		{
			return _isDamageEnabled;
		}
		set
		{
			_isDamageEnabled = value;
		}
	}

	public void SetScript(RedHood redHood, Transform axeRef)
	{
		_redHood = redHood;
		_axeRef = axeRef;
		base.transform.SetParent(EffectLayer.currentLayer.transform);
		IsDamageEnabled = false;
		base.gameObject.SetActive(value: false);
	}

	public void OnThrow(MapNode dest)
	{
		start = _axeRef.transform.position;
		base.transform.position = start;
		base.transform.localScale = _axeRef.transform.lossyScale;
		base.transform.localRotation = _axeRef.transform.rotation;
		destNode = dest;
		end = dest.GetPosition();
		// Flight time is the horizontal distance divided by 20 (the same value as standardDist),
		// capped at 5 s: a 60-unit throw lasts 3 s, while a 150-unit throw would take 7.5 s and is
		// held at 5.
		float distanceX = Mathf.Abs(end.x - start.x);
		float flightTime = distanceX / 20f;
		_lifeTime = (flightTime);
		if (_lifeTime >= 5f)
		{
			_lifeTime = 5f;
		}
		_arrivalTimer.StartTimer(_lifeTime);
		IsDamageEnabled = true;
		base.gameObject.SetActive(value: true);
		Animator.SetTrigger("Reset");
	}

	public void FixedUpdate()
	{
		// This runs before the damage check, so the axe is still hidden and reported back after
		// arrival has switched damage off.
		if (_disableTimer.started && _disableTimer.RunTimer())
		{
			base.gameObject.SetActive(value: false);
			RedHood.OnAxeRespawned();
		}
		if (!IsDamageEnabled)
		{
			return;
		}
		if (_arrivalTimer.started)
		{
			// The flight aims at the node's y raised by its passage's scaleFactor; x and y follow
			// the timer's progress while z stays at the start value.
			float targetY = destNode.GetPosition().y + destNode.GetAttachedPassage().scaleFactor * 1f;
			float currentX = Mathf.Lerp(start.x, end.x, _arrivalTimer.Rate);
			float currentY = Mathf.Lerp(start.y, targetY, _arrivalTimer.Rate);
			Vector3 position = start;
			position.x = currentX;
			position.y = currentY;
			base.transform.position = position;
			if (_arrivalTimer.RunTimer())
			{
				IsDamageEnabled = false;
				Animator.SetTrigger("Arrived");
				base.transform.position = new Vector3(end.x, targetY, start.z);
				_disableTimer.StartTimer(5f);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!IsDamageEnabled)
		{
			return;
		}
		UnitModel u = null;
		UnitMouseEventTarget mouseTarget = collision.GetComponent<UnitMouseEventTarget>();
		if (mouseTarget == null)
		{
			return;
		}
		// Later matches overwrite earlier ones, so a target with several of these components is
		// treated first as a rabbit, then as a worker, then as a creature.
		CreatureUnit creatureUnit = mouseTarget.target.GetComponent<CreatureUnit>();
		if (creatureUnit != null)
		{
			u = creatureUnit.model;
		}
		WorkerUnit workerUnit = mouseTarget.target.GetComponent<WorkerUnit>();
		if (workerUnit != null)
		{
			u = workerUnit.workerModel;
		}
		RabbitUnit rabbitUnit = mouseTarget.target.GetComponent<RabbitUnit>();
		if (rabbitUnit != null)
		{
			u = rabbitUnit.model;
		}
		if (u == null)
		{
			return;
		}
		RedHood.GiveAxeThrowingDamage(u);
	}
}
