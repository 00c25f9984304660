using SelveLin;

/// <summary>
/// Nickname rules and their warning texts. A nickname is GameVariables.MIN_NICKNAME_LENGTH to
/// MAX_NICKNAME_LENGTH letters or digits, of any script; spaces, symbols and emoji are refused.
/// Whether a name is taken is the server's answer (Duplicate), never checked here.
/// </summary>
public static class NicknameUtility
{
	// String table indices of the texts, one per warning type.
	private const int STRING_VALID = 320;
	private const int STRING_EMPTY = 321;
	private const int STRING_INVALID_WORDS = 322;
	private const int STRING_DUPLICATE = 323;

	// The nickname rule ("6 to 12 letters"), also the guide line of NicknamePanel.
	private const int STRING_RULE = 137;

	/// <summary>
	/// Empty for no text at all, InvalidWords for a length outside the limits or any character
	/// that is not a letter or a digit (a text of spaces included), otherwise Valid.
	/// </summary>
	public static NickNameWarningType CheckValidNickname(string _nickname)
	{
		if (string.IsNullOrEmpty(_nickname))
		{
			return NickNameWarningType.Empty;
		}

		if (_nickname.Length < GameVariables.MIN_NICKNAME_LENGTH || _nickname.Length > GameVariables.MAX_NICKNAME_LENGTH)
		{
			return NickNameWarningType.InvalidWords;
		}

		foreach (char letter in _nickname)
		{
			// A character outside the basic plane comes as two surrogate halves, which are
			// neither letters nor digits, so emoji are refused here as well.
			if (char.IsLetterOrDigit(letter) == false)
			{
				return NickNameWarningType.InvalidWords;
			}
		}

		return NickNameWarningType.Valid;
	}

	/// <summary>
	/// The text for a check result. With _withRule the nickname rule follows on a new line, for
	/// the places that show no guide of their own (callers flatten '\n' where one line fits).
	/// </summary>
	public static string CreateWarningText(NickNameWarningType _type, bool _withRule)
	{
		string text = StringManager.Instance.GetData(getStringIndex(_type));

		if (_withRule)
		{
			text += "\n" + StringManager.Instance.GetData(STRING_RULE);
		}

		return text;
	}

	private static int getStringIndex(NickNameWarningType _type)
	{
		switch (_type)
		{
			case NickNameWarningType.Empty:
				return STRING_EMPTY;
			case NickNameWarningType.InvalidWords:
				return STRING_INVALID_WORDS;
			case NickNameWarningType.Duplicate:
				return STRING_DUPLICATE;
			default:
				return STRING_VALID;
		}
	}
}
