namespace SelveLin
{
	/// <summary>
	/// Texts of the account and record panels. Each value is the index of its text in the string
	/// table (the 300 block).
	/// </summary>
	public enum TermTextType
	{
		POPUP_NICKNAME_CHANGING = 300,
		POPUP_NICKNAME_WARNING = 301,
		TERM_BLANK_FOURCHARS = 302,
		EVENT_BUY_DIAMOND = 303,
		CURRENCY_DIAMOND = 304,
		POPUP_INIT_ACCOUNT = 305,
		NICKNAME_SET = 306,
		ACCOUNT_COUPON_SERIAL = 307,
		ACCOUNT_DEVICE_ID = 308,
		POPUP_NOT_LOGIN = 309,
		POPUP_NICKNAME_CHANGED = 310,
		POPUP_LACK_OF_DIA = 311,
		POPUP_LOGOUT = 312,
		UI_ACCUM_INFO_1 = 313,
		UI_ACCUM_INFO_2 = 314,
		UI_ACCUM_INFO_3 = 315,
		UI_ACCUM_INFO_4 = 316,
		UI_ACCUM_INFO_5 = 317,
		UI_ACCUM_INFO_6 = 318,
		POPUP_GOOGLEPLUS_SIGN_IN = 319,
	}
}
