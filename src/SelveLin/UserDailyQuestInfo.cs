namespace SelveLin
{
	/// <summary>
	/// The player's progress on one daily quest and whether its reward was received.
	/// </summary>
	public struct UserDailyQuestInfo
	{
		public int ID;
		public int ProgressingValue;
		public bool IsReceipted;

		public override string ToString()
		{
			return "[<UserDailyQuestInfo> ID(" + ID + ") Progress(" + ProgressingValue + ") Receipted(" + IsReceipted.ToString() + ")]";
		}
	}
}
