/*
 * Drives the animators of a creature that has several forms. ChangeForm shows only the Animator
 * node for the chosen form and points the inherited animator field at it, so Move, Stop, Attack,
 * OnCalled() and CanMove act on whichever node is current. Spear, hook, death and revival calls
 * always use a fixed node. Event calls arrive through OnCalled(int), AttackCalled and
 * AttackDamageTimeCalled, which forward to the Nothing script, spawn hit effects or apply the
 * current attack command's damage.
 */
using UnityEngine;

public class NothingAnim : CreatureAnimScript, IAnimatorEventCalled
{
	public CreatureModel model;

	public Animator Lv1Node;

	public Animator Lv2Node;

	public Animator eggNode;

	public Animator changeEffect;

	public GameObject screenEffectPrefab;

	public GameObject snipingUIPrefab;

	public Transform spearTransform;

	public Transform hookLineTransform;

	public Transform hookLineStartPointTransform;

	public Transform hookLineEndPintTransform;

	public Transform lv1HandAttack;

	public Transform lv2HandAttack;

	private Nothing.NothingForm currentForm;

	private float length;

	protected override void Awake()
	{
		((Component)spearTransform).gameObject.SetActive(false);
	}

	public void SetModel(CreatureModel model)
	{
		this.model = model;
	}

	public void ChangeForm(Nothing.NothingForm form)
	{
		switch (form)
		{
		case Nothing.NothingForm.LV1:
			animator = Lv1Node;
			((Component)(object)Lv1Node).gameObject.SetActive(true);
			((Component)(object)Lv2Node).gameObject.SetActive(false);
			((Component)(object)eggNode).gameObject.SetActive(false);
			break;
		case Nothing.NothingForm.LV2:
			// CanMove is set on the outgoing node, because animator only becomes the LV2 node on
			// the next line.
			animator.SetBool("CanMove", true);
			animator = Lv2Node;
			((Component)(object)Lv1Node).gameObject.SetActive(false);
			((Component)(object)Lv2Node).gameObject.SetActive(true);
			((Component)(object)eggNode).gameObject.SetActive(false);
			break;
		case Nothing.NothingForm.EGG:
			animator = eggNode;
			((Component)(object)Lv1Node).gameObject.SetActive(false);
			((Component)(object)Lv2Node).gameObject.SetActive(false);
			((Component)(object)eggNode).gameObject.SetActive(true);
			break;
		// Worker forms hide all three nodes and leave animator pointing at the previous node.
		case Nothing.NothingForm.WORKER_ROOM:
		case Nothing.NothingForm.WORKER_ESCAPE:
			((Component)(object)Lv1Node).gameObject.SetActive(false);
			((Component)(object)Lv2Node).gameObject.SetActive(false);
			((Component)(object)eggNode).gameObject.SetActive(false);
			break;
		}
		currentForm = form;
	}

	public void PlayChangeEffectAnimation()
	{
		changeEffect.SetBool("Play", true);
	}

	public void PrepareSpear()
	{
		Lv2Node.SetBool("PrepareSpearAttack", true);
	}

	public void CastHook()
	{
		Lv2Node.SetBool("CastHook", true);
	}

	public void UpdateHookLine(Vector3 start, Vector3 end)
	{
		hookLineStartPointTransform.position = start;
		hookLineEndPintTransform.position = end;
		// The line object sits at the midpoint and is stretched along x to the endpoints' local
		// distance. For example, start (0,0,0) and end (4,0,0) under an unscaled parent give a
		// midpoint of (2,0,0) and an x scale of 4.
		hookLineTransform.position = (hookLineStartPointTransform.position + hookLineEndPintTransform.position) / 2f;
		float distance = Vector3.Distance(hookLineStartPointTransform.localPosition, hookLineEndPintTransform.localPosition);
		// When the points coincide, start - end is zero, so the previous rotation is kept and only
		// the x scale drops to 0.
		if (distance > 0f)
		{
			hookLineTransform.rotation = Quaternion.LookRotation(start - end, Vector3.forward) * Quaternion.AngleAxis(90f, Vector3.right);
		}
		hookLineTransform.localScale = new Vector3(distance, hookLineTransform.localScale.y, 1f);
	}

	public void StartSnipingEffect()
	{
		GameObject effect = Object.Instantiate<GameObject>(screenEffectPrefab);
		effect.AddComponent<AutoDestroyer>().destroyTime = 4f;
	}

	public NothingSnipingUI ShowSnipingUI()
	{
		GameObject ui = Object.Instantiate<GameObject>(snipingUIPrefab);
		return ui.GetComponent<NothingSnipingUI>();
	}

	public override void Move()
	{
		animator.SetBool("Move", true);
	}

	public override void Stop()
	{
		animator.SetBool("Move", false);
	}

	private void Attack()
	{
		animator.SetBool("Move", false);
		animator.SetBool("Attack", true);
		// AttackType follows the Nothing script's form, not this class's currentForm. If the
		// script is not a Nothing, AttackType keeps its previous value.
		Nothing nothing = model.script as Nothing;
		if (nothing != null)
		{
			if (nothing.currentForm == Nothing.NothingForm.LV2)
			{
				// The int overload excludes the upper bound, so LV2 picks 0 or 1.
				animator.SetInteger("AttackType", Random.Range(0, 2));
			}
			else
			{
				animator.SetInteger("AttackType", 0);
			}
		}
	}

	public void AttackLv2()
	{
		Attack();
	}

	public void AttackLv2Strike()
	{
		animator.SetBool("Move", false);
		animator.SetBool("Strike", true);
	}

	public override void StopMoving()
	{
		Stop();
	}

	public override bool HasDeadMotion()
	{
		// Only LV1 and EGG report a death motion; LV2 and the worker forms return false.
		if (currentForm != Nothing.NothingForm.LV1)
		{
			return currentForm == Nothing.NothingForm.EGG;
		}
		return true;
	}

	public override void PlayDeadMotion()
	{
		// Switching to LV1 first makes Lv1Node both the visible node and animator, so the Dead
		// flag plays on the shown node whatever the form was.
		ChangeForm(Nothing.NothingForm.LV1);
		Lv1Node.SetBool("Dead", true);
	}

	public override void PlayRevivalMotion()
	{
		Lv1Node.SetBool("Dead", false);
	}

	public void OnCalled()
	{
		animator.SetBool("CanMove", true);
	}

	public void OnCalled(int i)
	{
		// This is a direct cast, so a script that is not a Nothing throws InvalidCastException
		// here. Codes 4, 5 and any unlisted code do nothing.
		Nothing nothing = (Nothing)(object)model.script;
		switch (i)
		{
		case 1:
			nothing.GiveDamageLv2NormalAttack();
			break;
		case 2:
			nothing.GiveDamageLv2StrikeAttack();
			break;
		case 3:
			nothing.GiveDamageLv2SpearAttack();
			break;
		case 4:
		case 5:
			break;
		case 100:
			nothing.SetLv2SpearBindTargets();
			break;
		case 101:
			nothing.EndSpearAttack();
			break;
		}
	}

	public void AgentReset()
	{
	}

	public void SimpleReset()
	{
	}

	public void AnimatorEventInit()
	{
	}

	public void CreatureAnimCall(int i, CreatureBase script)
	{
	}

	public void AttackCalled(int i)
	{
		switch (i)
		{
		case 0:
			// Code 0 uses the LV1 hand point, code 1 the LV2 hand point and code 3 a slash at this
			// object; other codes do nothing.
			model.script.MakeEffectGlobalPos("Effect/Creature/Nullthing/NullthingAttackEffect", ((Component)lv1HandAttack).transform.position);
			model.Unit.PlaySound("hit1");
			break;
		case 1:
			model.script.MakeEffectGlobalPos("Effect/Creature/Nullthing/NullthingAttack2", ((Component)lv2HandAttack).transform.position);
			Debug.Log((object)((Component)lv2HandAttack).transform.position);
			model.Unit.PlaySound("attack1");
			break;
		case 3:
		{
			GameObject effect = model.script.MakeEffectGlobalPos("Effect/Creature/Nullthing/NullSlash", ((Component)this).transform.position);
			model.Unit.PlaySound("sk3finish");
			Vector3 scale = Vector3.one;
			// Direction value 0 mirrors the slash by setting its x scale to -1; any other
			// direction leaves it unmirrored.
			if ((int)model.GetDirection() == 0)
			{
				scale.x = -1f;
			}
			effect.transform.localScale = scale;
			break;
		}
		}
	}

	public void AttackDamageTimeCalled()
	{
		// Damage is applied only when the creature's current command is an AttackCommand_creature;
		// otherwise nothing happens.
		AttackCommand_creature attackCommand = model.GetCreatureCurrentCmd() as AttackCommand_creature;
		if (attackCommand != null)
		{
			attackCommand.GiveDamage();
		}
	}

	public void SoundMake(string src)
	{
		if (src == "sk1cast")
		{
			model.Unit.PlaySound(src, 0.6f);
		}
		else
		{
			model.Unit.PlaySound(src);
		}
	}

	public bool CanMove()
	{
		return animator.GetBool("CanMove");
	}
}
