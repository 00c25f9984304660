using UnityEngine;
using SelveLin;

/// <summary>
/// A rune icon. The rune sheet has one row per grade (row 1 is grade C, the lowest), and in each
/// row one frame per rune, in id order from the first rune id.
/// </summary>
public class RuneImage : BaseItemImage
{
	private RuneGrade m_runeGrade = RuneGrade.C;


//=========================================================
// public functions
//---------------------------------------------------------
	public void SetRuneInfo(int _runeID, RuneGrade _grade)
	{
		m_runeGrade = _grade;

		setFrame(getFrameByID(_runeID), (int)_grade);
	}

	/// <summary>
	/// An id alone keeps the grade last shown (C at first).
	/// </summary>
	public override void SetItemID(int _itemID)
	{
		SetRuneInfo(_itemID, m_runeGrade);
	}
}
