using UnityEngine;

/// <summary>
/// The notice lines of one event shop page (PageIndex): each label of GUIText_MentList shows the
/// string-table text of the same entry of MentStringIDList. The event shop panel shows the
/// labels of the page on screen and hides the others.
/// </summary>
public class EventShopMentLabels : BaseUIObject
{
	public int PageIndex;
	public int[] MentStringIDList;
	public GUITextDelegator[] GUIText_MentList;


//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// The texts are read when the labels are shown, so the string table is loaded by then.
	/// </summary>
	public override void SetVisible(bool _value)
	{
		base.SetVisible(_value);

		if (GUIText_MentList == null)
		{
			return;
		}

		for (int i = 0; i < GUIText_MentList.Length; i++)
		{
			if (_value && MentStringIDList != null && i < MentStringIDList.Length)
			{
				GUIText_MentList[i].SetText(StringManager.Instance.GetData(MentStringIDList[i]));
			}

			GUIText_MentList[i].SetVisible(_value);
		}
	}
}
