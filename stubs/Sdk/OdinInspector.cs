// Stand-in for the Odin inspector attributes: editor layout hints, no effect here.
using System;

namespace Sirenix.OdinInspector {
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HorizontalGroupAttribute : Attribute {
		public float MarginLeft;
		/// <summary>
		/// The group name is not stored here, unlike Odin's attribute.
		/// </summary>
		public HorizontalGroupAttribute(string group) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class LabelWidthAttribute : Attribute {
		public LabelWidthAttribute(float width) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class ListDrawerSettingsAttribute : Attribute {
		public bool ShowIndexLabels, ShowPaging;
	}

	[AttributeUsage(AttributeTargets.All)]
	public class PropertyOrderAttribute : Attribute {
		public PropertyOrderAttribute(float order) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class TableListAttribute : Attribute {
		public bool IsReadOnly;
	}
}
