using System;

// Editor attribute: the inspector shows the field only while the enum field enumField holds enumValue.
[AttributeUsage(AttributeTargets.Field)]
public class ShowInInspectorIfEnumAttribute : Attribute
{
	public readonly string enumField;
	public readonly object enumValue;

	public ShowInInspectorIfEnumAttribute(string enumField, object enumValue)
	{
		this.enumField = enumField;
		this.enumValue = enumValue;
	}
}
