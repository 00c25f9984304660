using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// The notes of one tile group from the note DB, in order.
	/// </summary>
	public struct TileNoteInfo
	{
		public int ID;
		public List<NoteType> NoteList;

		public TileNoteInfo(int _id)
		{
			ID = _id;
			NoteList = new List<NoteType>();
		}
	}
}
