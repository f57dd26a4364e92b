/*
 * Declares two enums: three example kinds and five numbered example values.
 */
namespace NorvaFen.Examples.Inspectionary
{
	public enum InspectionaryExampleType
	{
		Complex,
		Enum,
		Preconfigured
	}

	public enum PropertyTypeExampleEnum
	{
		ExampleValue1,
		ExampleValue2,
		ExampleValue3,
		ExampleValue4,
		ExampleValue5
	}
}
