/// <summary>
/// Animates a worker being pulled into a BlueStar's head and then killed. Init takes the worker's
/// unit, hides its UI and shadow, and calls SetFactor. SetFactor records the start and end points,
/// shortens the travel time for short distances, computes a tilt angle, sets the init flag and
/// starts the timer. From then on, Update uses the timer's rate to move the unit in a straight
/// line, stretch it and rotate it. At 95% it hides the unit, kills the model and spawns the
/// disappear effect with a sound.
/// </summary>
public class BlueStarDeadEffect : UnityEngine.MonoBehaviour
{
	private enum TransType
	{
		VERTICAL,
		HORIZONTAL,
		EQUAL
	}

	public const string EffectSrc = "Effect/Creature/BlueStar/BlueStarDisappear";

	public UnityEngine.AnimationCurve _defaultCurve;

	public float sin;

	public BlueStar star;

	public WorkerModel model;

	private WorkerUnit unit;

	private BlueStarDeadEffect.TransType type = BlueStarDeadEffect.TransType.EQUAL;

	public float deltaX = 1f;

	public float deltaY = 1f;

	public float cos = 1f;

	public float moveTime = 4f;

	private float rotation;

	private UnityEngine.Vector2 start;

	private UnityEngine.Vector2 end;

	private bool _isInit;

	private Timer _effectTimer = new Timer();

	private UnityEngine.Vector3 startScale = UnityEngine.Vector3.one;

	public void Init(BlueStar star, WorkerModel unit)
	{
		this.star = star;
		model = unit;
		this.unit = unit.GetWorkerUnit();
		this.unit.DisableUI();
		this.unit.DisableShadow();
		// Agents also carry their own agentUI object, which is switched off as well.
		if (this.unit is AgentUnit)
		{
			AgentUnit agentUnit = this.unit as AgentUnit;
			agentUnit.agentUI.SetActive(value: false);
		}
		SetFactor();
	}

	public void Update()
	{
		// Nothing runs until SetFactor has set _isInit, so Init must be called before the effect
		// does anything.
		if (!_isInit)
		{
			return;
		}
		if (_effectTimer.started)
		{
			float rate = _effectTimer.Rate;
			float x = UnityEngine.Mathf.Lerp(start.x, end.x, rate);
			float y = UnityEngine.Mathf.Lerp(start.y, end.y, rate);
			unit.transform.position = new UnityEngine.Vector3(x, y, unit.transform.position.z);
			float scaleX = startScale.x;
			float scaleY = startScale.y;
			// Scale always runs from (1,1), whatever startScale is: width goes from 1 to 0.5 and
			// height from 1 to 2, so at rate 0.5 the scale is (0.75, 1.5).
			scaleY = UnityEngine.Mathf.Lerp(1f, 2f, rate);
			scaleX = UnityEngine.Mathf.Lerp(1f, 0.5f, rate);
			// Tilts from 0 to -rotation; rotation is in radians and 57.29578 converts it to
			// degrees for Euler.
			unit.transform.localRotation = UnityEngine.Quaternion.Euler(0f, 0f, UnityEngine.Mathf.Lerp(0f, 0f - rotation, rate) * 57.29578f);
			unit.transform.localScale = new UnityEngine.Vector3(scaleX, scaleY, unit.transform.localScale.z);
			// Finishes at 95% of the timer, or at its end when one frame passes both: the unit is
			// hidden, the model dies and the disappear effect is spawned at the unit's last position.
			if (rate >= 0.95f)
			{
				_effectTimer.StopTimer();
				unit.gameObject.SetActive(value: false);
				model.Die();
				MakeEndEffect();
			}
			if (_effectTimer.RunTimer())
			{
				unit.gameObject.SetActive(value: false);
				model.Die();
				MakeEndEffect();
			}
		}
	}

	private void MakeEndEffect()
	{
		UnityEngine.GameObject gameObject = Prefab.LoadPrefab("Effect/Creature/BlueStar/BlueStarDisappear");
		gameObject.transform.position = unit.transform.position;
		// Spawned at double size with identity rotation, so it does not take on the unit's tilt.
		gameObject.transform.localScale = UnityEngine.Vector3.one * 2f;
		gameObject.transform.localRotation = UnityEngine.Quaternion.identity;
		star.MakeSound("In");
	}

	private void SetFactor()
	{
		float offsetX = 0f;
		float offsetY = 0f;
		float sinAngle = 0f;
		float cosAngle = 0f;
		UnityEngine.Vector3 currentViewPosition = model.GetCurrentViewPosition();
		UnityEngine.Vector3 position = star.AnimScript.head.transform.position;
		start = currentViewPosition;
		end = position;
		startScale = unit.transform.localScale;
		// Deltas point from the head to the worker (start minus end).
		offsetX = currentViewPosition.x - position.x;
		offsetY = currentViewPosition.y - position.y;
		sinAngle = UnityEngine.Mathf.Sin(UnityEngine.Mathf.Atan2(offsetY, offsetX));
		cosAngle = UnityEngine.Mathf.Cos(UnityEngine.Mathf.Atan2(offsetY, offsetX));
		float magnitude = (start - end).magnitude;
		// Comparing the distance against moveTime squared caps the duration at the square root of
		// the distance: with moveTime 4, a distance of 9 gives a time of 3, while 25 keeps 4.
		if (magnitude <= moveTime * moveTime)
		{
			moveTime = UnityEngine.Mathf.Sqrt(magnitude);
		}
		deltaX = offsetX;
		deltaY = offsetY;
		sin = sinAngle;
		cos = cosAngle;
		if (offsetX > offsetY)
		{
			type = BlueStarDeadEffect.TransType.VERTICAL;
		}
		else if (offsetY > offsetX)
		{
			type = BlueStarDeadEffect.TransType.HORIZONTAL;
		}
		else
		{
			type = BlueStarDeadEffect.TransType.EQUAL;
		}
		if (deltaY != 0f)
		{
			// Tangent of the ratio deltaX/deltaY, clamped to plus or minus pi/2; the guard avoids
			// dividing by zero when worker and head are level.
			rotation = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.Tan(deltaX / deltaY), -(float)System.Math.PI / 2f, (float)System.Math.PI / 2f);
		}
		else
		{
			rotation = 0f;
		}
		// The flag is set before the timer starts, so the next Update begins the motion.
		_isInit = true;
		_effectTimer.StartTimer(moveTime);
	}
}
