/*
 * Field attributes for editor pickers: a shared base holding a data-field name, a name-prefix
 * filter and a none-option flag, plus an atlas-region attribute naming its atlas field.
 */
using System;
using UnityEngine;
using Spine;

namespace Spine.Unity {
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}

	public class SpineAtlasRegion : PropertyAttribute {
		public string atlasAssetField;
		public SpineAtlasRegion (string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
}
