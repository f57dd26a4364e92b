/*
 * Checks that the Validator walks attribute-marked fields and logs each failure on its own line.
 * Each line carries a path built from ToString names and from field names without the m_ prefix,
 * split into words. TestTeam combines nested validation of kits, null checks on fields and
 * elements, string, range and size rules, and its own Validate hook. TestClub puts a rule on a
 * private base-class field.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZenveVio.Validation;

public class TestKit
{
	[StringMatch("^#[0-9A-F]{6}$")] public string m_Colour;

	public override string ToString() { return "Kit"; }
}

/// <summary>Game data as the game marks it up for the Validator.</summary>
public class TestTeam : IValidatable
{
	/// <summary>
	/// Validate makes the validator descend into each kit; NotNull with Field and Elements true
	/// rejects a null array or null entries.
	/// </summary>
	[SerializeField, Validate, NotNull(Field = true, Elements = true)] public TestKit[] m_Kits;
	[SerializeField, StringMinLength(3)] public string m_ShortName = "FCB";
	[SerializeField, GteInt(0), LteInt(5)] public int m_Stars;
	/// <summary>
	/// With Field = false the list itself may be null, as the second case passes, while its entries
	/// still must not be null.
	/// </summary>
	[SerializeField, NotNull(Field = false, Elements = true)] public List<AudioClip> m_Chants;
	[SerializeField, Size(2)] public int[] m_Colours = { 1, 2 };

	public void Validate(ValidationResultBuilder lResult)
	{
		// Runs alongside the attribute rules; its message is logged under the object's name alone.
		if (m_Stars == 0)
			lResult.LogError("No stars.");
	}

	public override string ToString() { return "Team"; }
}

/// <summary>A base class whose rule sits on a private field.</summary>
public class TestClub
{
	[SerializeField, StringMinLength(3)] private string m_Ground = "XY";
}

public class TestYouthClub : TestClub { }

public class ValidatorTests
{
	public ValidatorTests() { Engine.Reset(); }

	[Fact]
	public void ReportsEachInvalidFieldUnderItsPath()
	{
		AudioClip lChant = new AudioClip();
		TestTeam lTeam = new TestTeam { m_Kits = new[] { new TestKit { m_Colour = "red" }, null }, m_ShortName = "FC", m_Stars = 7, m_Chants = new List<AudioClip> { lChant }, m_Colours = new int[3] };
		// Destroying the clip makes its entry compare equal to null, so Chants[0] is reported even
		// though the list still holds an object.
		Object.DestroyImmediate(lChant);

		ValidationResult lResult = Validator.Validate(lTeam);
		Assert.False(lResult.Valid);
		// The null Kits[1] is reported before Kits[0]'s nested colour check. "No stars." is absent
		// because m_Stars is 7.
		Assert.Equal(string.Join(System.Environment.NewLine,
			"Team.Kits[1]: IEnumerable contained null element.",
			"Team.Kits[0] / Kit.Colour: string 'red' does not match expression '^#[0-9A-F]{6}$'.",
			"Team.Short Name: Requires minimum of 3 characters, has 2",
			"Team.Stars: Value must be less than or equal to 5, is 7",
			"Team.Chants[0]: IEnumerable contained null element.",
			"Team.Colours: Requires 2 elements, has 3",
			""), lResult.Log);

		lResult = Validator.Validate(new TestTeam { m_Kits = new[] { new TestKit { m_Colour = "#00FF00" } }, m_Stars = 0, m_Chants = null });
		Assert.Equal("Team: No stars." + System.Environment.NewLine, lResult.Log);
		// An empty kits array with stars in range passes every rule.
		Assert.True(Validator.Validate(new TestTeam { m_Kits = new TestKit[0], m_Stars = 5 }).Valid);
	}

	[Fact]
	public void ChecksTheRulesOfABaseClassesPrivateFields()
	{
		// The rule on the inherited private field is still checked, and the path uses the runtime
		// type name because no ToString override applies.
		Assert.Equal("TestYouthClub.Ground: Requires minimum of 3 characters, has 2" + System.Environment.NewLine, Validator.Validate(new TestYouthClub()).Log);
	}
}
