/*
 * Completes when a MakeEquipment notice's first parameter is an EquipmentModel whose type equals
 * targetType; notices for other types are ignored. The subscription lasts from StartTutorial until
 * completion or disable.
 */
using System;

public class MakeEgoTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.MakeEquipment, this);
		base.StartTutorial();
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.MakeEquipment, this);
		base.CompleteTutorial();
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.MakeEquipment, this);
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.MakeEquipment && param != null && param.Length >= 1)
		{
			EquipmentModel equipmentModel = param[0] as EquipmentModel;
			if (equipmentModel != null && equipmentModel.metaInfo.type == this.targetType)
			{
				this.CompleteTutorial();
			}
		}
	}

	public EquipmentTypeInfo.EquipmentType targetType;
}
