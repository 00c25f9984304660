using System;

namespace SelveLin
{
	/// <summary>
	/// A letter in the mailbox: the item (and rune grade) it carries, who sent it, and until when
	/// it can be received.
	/// </summary>
	public struct MailInfo
	{
		public long Seq;
		public int ItemID;
		public int Count;
		public RuneGrade Grade;
		public string SenderNickname;
		public string Title;
		public DateTime ValidTime;

		public MailInfo(long _seq, int _itemID, int _count, RuneGrade _grade, string _senderNickname, string _title, DateTime _validTime)
		{
			Seq = _seq;
			ItemID = _itemID;
			Count = _count;
			Grade = _grade;
			SenderNickname = _senderNickname;
			Title = _title;
			ValidTime = _validTime;
		}
	}
}
