// Desc		: 옵션(버프) 문구와 룬 옵션 값 유틸리티
using SelveLin;
using UnityEngine;

/// <summary>
/// Option (buff) texts and rune option values. An option's text is its option DB description with
/// "%v" set to the value. A rune option gains its grade's increase at every refine level, and the
/// grades B and A start where the grades below them ended at the maximum refine level.
/// </summary>
public class OptionUtility
{
	private const string SYMBOL_VALUE = "%v";

	public OptionUtility() {
		throw new UnityException("Static Class");
	}

	public static string CreateOptionDescription(OptionValueInfo _optionValueInfo, int _refineLevel, float _increaseValue, int _newLineIndex)
	{
		return CreateOptionDescriptionForRune(_optionValueInfo.ID, _optionValueInfo.Value, _refineLevel, _increaseValue, _newLineIndex);
	}

	/// <summary>
	/// The text of an option at a refine level, or empty for an unknown option. A text longer than
	/// _newLineIndex breaks at its last space up to that index (or at the index): 0 takes the stat
	/// width (GameVariables.OPTION_NEWLINE_INDEX_FOR_STAT), a negative index never breaks.
	/// </summary>
	public static string CreateOptionDescriptionForRune(int _optionID, float _value, int _refineLevel, float _increaseValue, int _newLineIndex = 0)
	{
		OptionInfo optionInfo = DBManager.Instance.GetOptionInfoByID(_optionID);
		if (optionInfo.ID <= 0)
			return string.Empty;

		float value = GetOptionValueForRune(_value, _refineLevel, _increaseValue);
		string description = optionInfo.Des.Replace(SYMBOL_VALUE, value.ToString("0.##"));

		int newLineIndex = (_newLineIndex == 0) ? GameVariables.OPTION_NEWLINE_INDEX_FOR_STAT : _newLineIndex;
		if (newLineIndex > 0 && description.Length > newLineIndex)
		{
			int spaceIndex = description.LastIndexOf(' ', newLineIndex);
			if (spaceIndex > 0)
				description = description.Remove(spaceIndex, 1).Insert(spaceIndex, "\n");
			else
				description = description.Insert(newLineIndex, "\n");
		}

		return description;
	}

	/// <summary>
	/// The value at level 0 of the rune's grade, from the table value (which holds one grade C
	/// increase); the refine level itself is added by the description.
	/// </summary>
	public static float GetBaseValueByRuneGrade(int _runeID, float _value, RuneGrade _grade, int _refineLevel)
	{
		RuneInfo runeInfo = DBManager.Instance.GetRuneInfoByID(_runeID);
		float baseValue = _value - getIncreaseValue(runeInfo, RuneGrade.C);

		if (_grade == RuneGrade.B || _grade == RuneGrade.A)
			baseValue = GetOptionValueForRune(baseValue, runeInfo.MaxRefineLevel, getIncreaseValue(runeInfo, RuneGrade.C));

		if (_grade == RuneGrade.A)
			baseValue = GetOptionValueForRune(baseValue, runeInfo.MaxRefineLevel, getIncreaseValue(runeInfo, RuneGrade.B));

		return baseValue;
	}

	public static float GetOptionValueForRune(float _value, int _refineLevel, float _increaseValue)
	{
		return _value + _refineLevel * _increaseValue;
	}

	private static float getIncreaseValue(RuneInfo _runeInfo, RuneGrade _grade)
	{
		float increaseValue = 0.0f;
		_runeInfo.OptionIncreaseValueList.TryGetValue(_grade, out increaseValue);
		return increaseValue;
	}
}
