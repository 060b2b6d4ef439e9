using System;

// Editor attribute: the inspector's tooltip for a field.
[AttributeUsage(AttributeTargets.Field)]
public class InspectorTooltipAttribute : Attribute
{
	public readonly string tooltip;

	public InspectorTooltipAttribute(string tooltip)
	{
		this.tooltip = tooltip;
	}
}
