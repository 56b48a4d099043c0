/*
 * Activates when a UseSkill whose skill id matches has been seen maxCount times.
 */
using System;

public class UseSkillTrigger : SkillTrigger
{
	public long skillId = -1L;

	public override bool isActivated(object checkedTarget)
	{
		if (!(checkedTarget is UseSkill))
		{
			return false;
		}
		UseSkill useSkill = checkedTarget as UseSkill;
		SkillTypeInfo skillTypeInfo = useSkill.skillTypeInfo;
		if (skillId.Equals(skillTypeInfo.id))
		{
			if (maxCount == 0)
			{
				return true;
			}
			currentCount++;
			// With maxCount 3, the third match returns true. Later matches return false until Init
			// resets currentCount.
			if (maxCount == currentCount)
			{
				return true;
			}
		}
		else if (clearOnFalse)
		{
			Init();
		}
		return false;
	}

	public override void Init()
	{
		currentCount = 0;
	}
}
