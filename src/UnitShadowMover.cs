/*
 * Makes this object follow moveTarget horizontally every frame while keeping its own y and z. When
 * shouldMoveRelatively is set, it keeps the x offset captured at Start.
 */
using UnityEngine;

public class UnitShadowMover:MonoBehaviour{

	public GameObject moveTarget;
	public bool shouldMoveRelatively;
	/// <summary>
	/// Target position minus this position; only its x is used.
	/// </summary>
	Vector3 relativeVec;

	private Transform targetTransform{
		get{
			return moveTarget.gameObject.transform;
		}
	}

	private Vector3 targetPos{
		get{
			return  moveTarget.gameObject.transform.position;
		}
	}

	private Vector3 thisPos{
		get{
			return this.gameObject.transform.position;
		}
	}

	public void Start(){
		SetRelativeVec ();
	}

	public void SetRelativeVec(){
		relativeVec = new Vector3(targetPos.x-thisPos.x,targetPos.y-thisPos.y,targetPos.z-thisPos.z);
	}

	/// <summary>
	/// LateUpdate runs after every Update, so it reads the target's final position for this frame.
	/// </summary>
	public void LateUpdate(){

		if (!shouldMoveRelatively) {

			this.gameObject.transform.position=new Vector3 (targetPos.x, thisPos.y, thisPos.z);

		} else {
			// Example: target x 5 and shadow x 3 give relativeVec.x 2; when the target moves to 9,
			// the shadow goes to 7.
			this.gameObject.transform.position=new Vector3 (targetPos.x-relativeVec.x, thisPos.y, thisPos.z);
		}
		
	}
	
	




}
