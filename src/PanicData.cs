/*
 * Holds one panic entry and builds its behaviour by reflection: the class named by PanicBuildCode,
 * or PanicReady by default, is constructed with the worker as its only argument.
 */
using System;

public class PanicData
{
	public PanicData()
	{
	}

	public PanicAction BuildPanicAction(WorkerModel actor)
	{
		// Type.GetType returns null for an unknown name, which makes CreateInstance throw.
		PanicAction result = (PanicAction)Activator.CreateInstance(Type.GetType(this.PanicBuildCode), new object[]
		{
			actor
		});
		return result;
	}

	public PanicAction BuildDefaultPanicAction(WorkerModel actor)
	{
		PanicAction result = (PanicAction)Activator.CreateInstance(Type.GetType("PanicReady"), new object[]
		{
			actor
		});
		return result;
	}

	public string PanicName;

	public int PanicId;

	public string PanicDesc;

	public string PanicLifeStyle;

	public string PanicBuildCode;
}
