/*
 * Holds four position code strings in a fixed order in one shared static array.
 */
using UnityEngine;

public static class TestData
{
	public static readonly string[] POSITIONS = {"GK", "DF", "MF", "ST"};
}
