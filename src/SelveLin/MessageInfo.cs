namespace SelveLin
{
	/// <summary>
	/// A row of the message DB: a character's line of speech.
	/// </summary>
	public struct MessageInfo
	{
		public int ID;
		public int Type;
		public int CharacterIndex;
		public string Message;

		public MessageInfo(int _id, int _type, int _characterIndex, string _message)
		{
			ID = _id;
			Type = _type;
			CharacterIndex = _characterIndex;
			Message = _message;
		}
	}
}
