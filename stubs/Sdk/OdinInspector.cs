// Stand-in for the Odin inspector attributes: editor layout hints, no effect here.
using System;

namespace Sirenix.OdinInspector {
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class HorizontalGroupAttribute : Attribute {
		public string GroupId;
		public float Width, MarginLeft, MarginRight, Order;
		public HorizontalGroupAttribute(string group, float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0) { GroupId = group; Width = width; MarginLeft = marginLeft; MarginRight = marginRight; Order = order; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class LabelWidthAttribute : Attribute {
		public float Width;
		public LabelWidthAttribute(float width) { Width = width; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class ListDrawerSettingsAttribute : Attribute {
		public bool ShowIndexLabels, ShowPaging;
	}

	[AttributeUsage(AttributeTargets.All)]
	public class PropertyOrderAttribute : Attribute {
		public float Order;
		public PropertyOrderAttribute(float order) { Order = order; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public class TableListAttribute : Attribute {
		public bool IsReadOnly;
	}
}
