/// <summary>
/// Cuts a creature's movementScale to 0.4 times for half a second; Init multiplies and OnDestroy
/// divides by the same MovementScale value, so 1.0 becomes 0.4 and then 1.0 again.
/// </summary>
public class DeathAngelWeaponSlow : UnitBuf
{
	private const float speedFactor = 0.4f;

	private const float defaultLifeTime = 0.5f;

	private CreatureModel creature;

	public DeathAngelWeaponSlow()
	{
		remainTime = 0.5f;
		duplicateType = BufDuplicateType.ONLY_ONE;
		type = UnitBufType.DEATH_ANGEL_WEAPON_SLOW;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		remainTime = 0.5f;
		if (model is CreatureModel)
		{
			creature = model as CreatureModel;
			creature.movementScale *= MovementScale();
		}
	}

	public override float MovementScale()
	{
		return 0.4f;
	}

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		Destroy();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		if (creature != null)
		{
			creature.movementScale /= MovementScale();
		}
	}
}
