/*
 * Save contract that returns play data as a string-keyed dictionary and reloads state from one.
 */
using System.Collections.Generic;

internal interface ISerializablePlayData
{
		Dictionary<string, object> GetSaveData();

		void LoadData(Dictionary<string, object> dic);
}
