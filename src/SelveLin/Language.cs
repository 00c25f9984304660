namespace SelveLin
{
	/// <summary>
	/// The app language (PreferenceManager.AppLanguage). English is the default and the language of
	/// the string table; Chinese hides the features the Chinese release leaves out.
	/// </summary>
	public enum Language
	{
		English = 0,
		Chinese = 1,
	}
}
