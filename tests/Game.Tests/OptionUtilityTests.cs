using System.Collections.Generic;
using SelveLin;
using Xunit;

public class OptionUtilityTests
{
	[Fact]
	public void ARuneOptionGrowsPerRefineLevelFromTheValueItsLowerGradesReached()
	{
		Engine.Clear();
		DBManager db = DBManagerTests.LoadTables(new List<int>());
		// Fang Rune: option 1 "Max HP +%v", table value 11 (one grade C increase included),
		// increases C 1, B 2, A 3, max refine level 10.
		RuneInfo fang = db.GetRuneInfoByID(501);
		float tableValue = fang.OptionList[1].Value;

		string[] texts = new string[3];
		RuneGrade[] grades = { RuneGrade.C, RuneGrade.B, RuneGrade.A };
		for (int i = 0; i < grades.Length; ++i)
		{
			float baseValue = OptionUtility.GetBaseValueByRuneGrade(501, tableValue, grades[i], 3);
			texts[i] = OptionUtility.CreateOptionDescriptionForRune(1, baseValue, 3, fang.OptionIncreaseValueList[grades[i]]);
		}
		Assert.Equal(new[] { "Max HP +13", "Max HP +26", "Max HP +49" }, texts);
		Assert.Equal(20f, OptionUtility.GetOptionValueForRune(10f, fang.MaxRefineLevel, 1f));

		// The rune popup breaks its narrower line at a space; a negative index never breaks; an
		// unknown option has no text.
		Assert.Equal("Fever +0.6\nsec", OptionUtility.CreateOptionDescriptionForRune(9, 0.6f, 0, 0.1f, 12));
		Assert.Equal("Fever +0.6 sec", OptionUtility.CreateOptionDescription(new OptionValueInfo(9, 0.6f, 0f, 0f), 1, 0, -1));
		Assert.Equal(string.Empty, OptionUtility.CreateOptionDescriptionForRune(99, 1f, 1, 0f));
	}
}
