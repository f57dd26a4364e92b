// Stand-in for Advanced Inspector (editor extension): the attributes the game marks its members with, and the help
// types. They only carry their arguments; there is no inspector to draw them.
using System;

namespace AdvancedInspector
{
	public enum HelpType
	{
		None,
		Info,
		Warning,
		Error,
		ReadOnly
	}

	public enum HelpPosition
	{
		Bottom,
		Top,
		IfPropertyDisabled
	}

	public class HelpItem
	{
		public HelpItem(HelpType type, string message, HelpPosition position)
		{
			Type = type;
			Message = message;
			Position = position;
		}

		public HelpType Type { get; private set; }
		public string Message { get; private set; }
		public HelpPosition Position { get; private set; }
	}

	public class AdvancedInspectorAttribute : Attribute
	{
		public AdvancedInspectorAttribute() { }
		public AdvancedInspectorAttribute(bool inspectDefaultItems) { InspectDefaultItems = inspectDefaultItems; }
		public AdvancedInspectorAttribute(bool inspectDefaultItems, bool expandable) { InspectDefaultItems = inspectDefaultItems; Expandable = expandable; }

		public bool InspectDefaultItems { get; set; }
		public bool Expandable { get; set; }
		public bool emptySpace { get; set; }

		/// <summary>Asks open inspectors to redraw; there are none.</summary>
		public static void Refresh(bool force) { }
	}

	public class GroupAttribute : Attribute
	{
		public GroupAttribute(string name) { Name = name; }
		public GroupAttribute(string name, int priority) { Name = name; Priority = priority; }
		public GroupAttribute(string name, float r, float g, float b, float a) { Name = name; Color = new[] { r, g, b, a }; }
		public GroupAttribute(string name, string description, string style, int priority, float r, float g, float b, float a)
			: this(name, r, g, b, a)
		{
			Description = description;
			Style = style;
			Priority = priority;
		}

		public string Name { get; private set; }
		public string Description { get; private set; }
		public string Style { get; private set; }
		public int Priority { get; private set; }
		public float[] Color { get; private set; }
		public int order { get; set; }
	}

	public class InspectAttribute : Attribute
	{
		public InspectAttribute() { }
		public InspectAttribute(int priority) { Priority = priority; }
		public InspectAttribute(string methodName) { MethodName = methodName; }

		public int Priority { get; private set; }
		public string MethodName { get; private set; }
	}

	public class ExpandableAttribute : Attribute
	{
		public ExpandableAttribute() { }
		public ExpandableAttribute(bool expanded) { Expanded = expanded; }
		public ExpandableAttribute(bool expanded, bool expandable) { Expanded = expanded; Expandable = expandable; }

		public bool Expanded { get; private set; }
		public bool Expandable { get; private set; } = true;
		public bool autoExpand { get; set; }
	}

	public class RestrictAttribute : Attribute
	{
		public RestrictAttribute(string methodName) { MethodName = methodName; }

		public string MethodName { get; private set; }
	}

	public class HelpAttribute : Attribute
	{
		public HelpAttribute(string methodName) { MethodName = methodName; }

		public string MethodName { get; private set; }
	}

	public class SpacingAttribute : Attribute
	{
		public SpacingAttribute(int before, int after) { Before = before; After = after; }

		public int Before { get; private set; }
		public int After { get; private set; }
	}

	public class ReadOnlyAttribute : Attribute
	{
		public ReadOnlyAttribute() { }
		public ReadOnlyAttribute(string methodName) { MethodName = methodName; }

		public string MethodName { get; private set; }
	}
}
