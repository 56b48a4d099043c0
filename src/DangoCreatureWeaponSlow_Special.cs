/// <summary>
/// Slows a creature by multiplying its movementScale by 0.5 for three seconds, first removing any
/// normal Dango slow on the unit; OnDestroy divides the same factor back out, so 1.0 goes to 0.5
/// and returns to 1.0.
/// </summary>
public class DangoCreatureWeaponSlow_Special : UnitBuf
{
	private const float speedFactor = 0.5f;

	private const float defaultLifeTime = 3f;

	private CreatureModel creature;

	public DangoCreatureWeaponSlow_Special()
	{
		remainTime = 3f;
		duplicateType = BufDuplicateType.ONLY_ONE;
		type = UnitBufType.DANGO_CREATURE_WEAPON_SLOW_SPECIAL;
	}

	public override void Init(UnitModel model)
	{
		base.Init(model);
		remainTime = 3f;
		UnitBuf unitBufByType = model.GetUnitBufByType(UnitBufType.DANGO_CREATURE_WEAPON_SLOW_NORMAL);
		if (unitBufByType != null)
		{
			model.RemoveUnitBuf(unitBufByType);
		}
		// Non-creature units leave creature null, so they are never slowed and OnDestroy restores
		// nothing.
		if (model is CreatureModel)
		{
			creature = model as CreatureModel;
			creature.movementScale *= MovementScale();
		}
	}

	public override float MovementScale()
	{
		return 0.5f;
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
