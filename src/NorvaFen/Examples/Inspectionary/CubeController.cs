/*
 * Declares two plain enums: a three-way layout setting and a left/center/right position.
 */
using UnityEngine;

namespace NorvaFen.Examples.Inspectionary
{
	public enum CubeControllerSetting
	{
		Horizontal,
		Vertical,
		Triangle
	}

	public enum ExampleCubeEnum
	{
		Left,
		Center,
		Right
	}
}
