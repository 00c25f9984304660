/*
 * Checks NicknameUtility's validation and warning texts against a fresh StringManager that holds
 * only the five strings added here. Each case compares the warning type, then the text with and
 * without the guide line. A duplicate name maps to its own message.
 */
using SelveLin;
using UnityEngine;
using Xunit;

public class NicknameUtilityTests
{
	/// <summary>
	/// By length: "Gobli" has 5 characters, which is too few; "Goblie" has 6 and passes;
	/// "Runner1234567" has 13, which is too many. "Gob_lie" fails on its underscore.
	/// </summary>
	[Theory]
	[InlineData(null, NickNameWarningType.Empty, "Enter a nickname.")]
	[InlineData("Gobli", NickNameWarningType.InvalidWords, "Not this one.")]
	[InlineData("Goblie", NickNameWarningType.Valid, "Letters and digits.")]
	[InlineData("Runner1234567", NickNameWarningType.InvalidWords, "Not this one.")]
	[InlineData("Gob_lie", NickNameWarningType.InvalidWords, "Not this one.")]
	public void ANicknameIsSixToTwelveLettersOrDigitsAndEachResultHasItsText(string _nickname, NickNameWarningType _expected, string _text)
	{
		// The engine is cleared before the StringManager is made, so the only strings present are
		// those added below.
		Engine.Clear();
		new GameObject("StringManager").AddComponent<StringManager>();
		StringManager.Instance.AddStringData(137, StringType.Description, "6 to 12 letters.");
		StringManager.Instance.AddStringData(320, StringType.Message, "Letters and digits.");
		StringManager.Instance.AddStringData(321, StringType.Message, "Enter a nickname.");
		StringManager.Instance.AddStringData(322, StringType.Message, "Not this one.");
		StringManager.Instance.AddStringData(323, StringType.Message, "Taken.");

		NickNameWarningType result = NicknameUtility.CheckValidNickname(_nickname);

		Assert.Equal(_expected, result);
		// "No warning" is the same answer for both callers that test it.
		Assert.Equal(_expected == NickNameWarningType.Valid, result == NickNameWarningType.None);
		Assert.Equal(_text, NicknameUtility.CreateWarningText(result, false));
		// With the flag set, guide string 137 follows the message after a newline.
		Assert.Equal(_text + "\n6 to 12 letters.", NicknameUtility.CreateWarningText(result, true));
		Assert.Equal("Taken.", NicknameUtility.CreateWarningText(NickNameWarningType.Duplicate, false));
	}
}
