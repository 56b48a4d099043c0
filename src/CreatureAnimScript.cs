/*
 * Base creature animation component over AnimScript: it defaults head to its own object, offers
 * virtual movement and death hooks for subclasses, and manages one super armor effect child.
 * LateUpdate drains a stack of queued int and bool parameters into the animator each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//여기서 결국에는 정해진 명령을 실행합니다.
//이녀석은 새로운 명령을 받지 않습니다.
//오로지 AI 스크립트에서 호출만 합니다.

public class CreatureAnimScript : AnimScript
{
	public const string SuperArmorEffectSrc = "Effect/SuperArmorEffect";

	public GameObject head;				//크리쳐 얼굴부분 - 이팩트 출력시 대가리에 나오게 하기 위한것.

	public SuperArmorEffect superArmorEffect;		//슈퍼아머효과(애니메이션에서 움직일 수 잇도록 넣었다.)

	Stack<ParameterInfo> updatedParameters;

	protected virtual void Awake()
	{
		// An unassigned head falls back to this object, so head is not null after Awake.
		if(head == null)
			head = gameObject;

		updatedParameters = new Stack<ParameterInfo>();
	}

	public void SetParameter(string pname, bool value)
	{
		if (animator == null)
			return;

		animator.SetBool(pname, value);
	}

	protected virtual void LateUpdate()
	{
		if (animator == null)
			return;

		// Recreated here in case a subclass overrides Awake without calling base.
		if (updatedParameters == null)
		{
			updatedParameters = new Stack<ParameterInfo>();
		}

		// Popping is last in, first out, so if one name is queued twice, the earlier value is
		// applied last and wins.
		while (updatedParameters.Count > 0)
		{
			var param = updatedParameters.Pop();

			if (param.type == ParameterInfo.ParameterType.INT)
				animator.SetInteger(param.name, param.ivalue);
			else
				animator.SetBool(param.name, param.bvalue);
		}
	}

	private class ParameterInfo
	{
		public enum ParameterType
		{
			INT,
			FLOAT,
			BOOL,
		}

		public string name;
		public int ivalue;
		public bool bvalue;
		public ParameterType type;

		public ParameterInfo(string name, int value)
		{
			this.name = name;
			this.ivalue = value;
			this.type = ParameterType.INT;
		}

		public ParameterInfo(string name, bool value)
		{
			this.name = name;
			this.bvalue = value;
			this.type = ParameterType.BOOL;
		}
	}

	//응용
	public virtual void LoadSuperArmorEffect()
	{
		// Removes any current effect first, so repeated loads do not stack effects.
		DeleteSuperArmorEffect();
		GameObject obj = Prefab.LoadPrefab(SuperArmorEffectSrc);
		superArmorEffect = obj.GetComponent<SuperArmorEffect>();

		obj.transform.SetParent(this.gameObject.transform);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
	}

	//슈퍼아머 이팩트 제어를 위한 함수
	public SuperArmorEffect GetSuperArmor()
	{
		return superArmorEffect;
	}

	public virtual void DeleteSuperArmorEffect()
	{
		// The field is cleared only when something was destroyed; otherwise it is left unchanged.
		if(superArmorEffect != null && superArmorEffect.gameObject != null)
		{
			GameObject.Destroy(superArmorEffect.gameObject);
			superArmorEffect = null;
		}
	}

	//각애니메이션별로 하긴 할곳에 매핑해준다

	//이동 명령
	public virtual void Move()
	{
	}

	//정지 명령
	public virtual void Stop()
	{
	}

	public virtual void StopMoving()
	{
	}

	//사망시 애니메이션이 있을경우.
	public virtual bool HasDeadMotion()
	{
		return false;
	}

	public virtual void PlayDeadMotion()
	{

	}

	public virtual void PlayRevivalMotion()
	{

	}

	public virtual void ResetAnimator()
	{

	}
}
