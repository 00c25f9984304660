namespace SelveLin
{
	/// <summary>
	/// A row of the option DB: option ID, name and description text.
	/// </summary>
	public struct OptionInfo
	{
		public int ID;
		public string Name;
		public string Des;

		public OptionInfo(int _id, string _name, string _des)
		{
			ID = _id;
			Name = _name;
			Des = _des;
		}
	}
}
