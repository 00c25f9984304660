/*
 * Slide-in banner announcing an enemy skill. Show parks the background and label just off to the
 * right, picks the label text from an option id and the enemy picture from an npc id, then tweens
 * both into view. Hide tweens them back out, and onCompleteHide re-parks them. m_isShowing records
 * whether Show was the last call, and Initialize places the banner near the right screen edge and
 * parks its parts.
 */
using UnityEngine;
using System.Collections;

public class EnemySkillIndicator : DispatcherObject 
{
	private const int HORIZONTAL_COUNT = 5;
	
	public SimpleSprite Image_Background	= null;
	public SimpleSprite Image_Enemy			= null;
	public BaseLabel Label_SkillName		= null;
	
	private bool	m_isShowing				= false;
	
	//
	//-------------------------------------------------------------

	public EnemySkillIndicator()
		:base(){}
	
	//
	//-------------------------------------------------------------
	
	override public void Awake()
	{
		base.Awake();
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	//
	//-------------------------------------------------------------
	
	public void Show(int _npcID, int _optionID = 0)
	{
		// Show and Hide both stop running tweens first, so each call starts its own tweens from a
		// known position.
		iTween.Stop(Image_Background.gameObject);
		iTween.Stop(Label_SkillName.gameObject);
		
		//
		Vector3 backgroundPos = Image_Background.transform.localPosition;
		// x equal to the background width is the hidden position; background x 0 and label x -70
		// are the shown positions.
		backgroundPos.x = Image_Background.width;
		Image_Background.transform.localPosition = backgroundPos;
		
		//
		Vector3 labelPos = Label_SkillName.transform.localPosition;
		labelPos.x = Image_Background.width;
		Label_SkillName.transform.localPosition = labelPos;
		
		//
		SelveLin.LabelType labelType = SelveLin.LabelType.Title_EnemySkill9;
		if (_optionID > 0)
		{
			switch (_optionID)
			{
				case 1:
					labelType = SelveLin.LabelType.Title_EnemySkill1;
					break;
				case 2:
					labelType = SelveLin.LabelType.Title_EnemySkill2;
					break;
				case 3:
					labelType = SelveLin.LabelType.Title_EnemySkill3;
					break;
				case 4:
					labelType = SelveLin.LabelType.Title_EnemySkill4;
					break;
				case 5:
					labelType = SelveLin.LabelType.Title_EnemySkill5;
					break;
				case 6:
					labelType = SelveLin.LabelType.Title_EnemySkill6;
					break;
				case 7:
					labelType = SelveLin.LabelType.Title_EnemySkill7;
					break;
				case 8:
					labelType = SelveLin.LabelType.Title_EnemySkill8;
					break;
				case 9:
					labelType = SelveLin.LabelType.Title_EnemySkill9;
					break;
				case 10:
					labelType = SelveLin.LabelType.Title_EnemySkill10;
					break;
			}
		}
		Label_SkillName.SetLabelType(labelType);
		
		//
		m_isShowing = true;
		updateEnemyImage(_npcID);
		
		Hashtable backgroundParameters = new Hashtable();
		backgroundParameters.Add("x", 0);
		backgroundParameters.Add("time", 0.35f);
		backgroundParameters.Add("islocal", true);
		backgroundParameters.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(Image_Background.gameObject, backgroundParameters);
		
		//
		Hashtable nameParameters = new Hashtable();
		nameParameters.Add("x", -70.0f);
		nameParameters.Add("time", 0.45f);
		// The label starts 0.2 s after the background and overshoots slightly with easeOutBack.
		nameParameters.Add("delay", 0.2f);
		nameParameters.Add("islocal", true);
		nameParameters.Add("easetype", iTween.EaseType.easeOutBack);
		iTween.MoveTo(Label_SkillName.gameObject, nameParameters);
	}
	
	public void Hide()
	{
		iTween.Stop(Image_Background.gameObject);
		iTween.Stop(Label_SkillName.gameObject);
		
		//
		if (m_isShowing == false)
		{
			Vector3 backgroundPos = Image_Background.transform.localPosition;
			backgroundPos.x = 0.0f;
			Image_Background.transform.localPosition = backgroundPos;
			
			//
			Vector3 labelPos = Label_SkillName.transform.localPosition;
			labelPos.x = -70.0f;
			Label_SkillName.transform.localPosition = labelPos;
		}

		//
		m_isShowing = false;
		
		//
		Hashtable backgroundParameters = new Hashtable();
		backgroundParameters.Add("x", Image_Background.width);
		backgroundParameters.Add("time", 0.35f);
		// On hide the order is reversed: the label leaves at once and the background follows 0.2 s
		// later; only the background tween calls onCompleteHide.
		backgroundParameters.Add("delay", 0.2f);
		backgroundParameters.Add("islocal", true);
		backgroundParameters.Add("easetype", iTween.EaseType.linear);
		backgroundParameters.Add("oncompletetarget", base.gameObject);
		backgroundParameters.Add("oncomplete", "onCompleteHide");
		iTween.MoveTo(Image_Background.gameObject, backgroundParameters);
		
		//
		Hashtable nameParameters = new Hashtable();
		nameParameters.Add("x", Image_Background.width);
		nameParameters.Add("time", 0.45f);
		nameParameters.Add("islocal", true);
		nameParameters.Add("easetype", iTween.EaseType.easeInBack);
		iTween.MoveTo(Label_SkillName.gameObject, nameParameters);
	}
	
	//
	//-------------------------------------------------------------
	
	public void Initialize()
	{
		Vector3 position = transform.localPosition;
		// Places the banner 150 units in from the right half-width; on a 1280-wide screen x is
		// 490.
		position.x = Screen.width*0.5f - 150.0f;
		transform.localPosition = position;
		
		//
		Vector3 backgroundPos = Image_Background.transform.localPosition;
		backgroundPos.x = Image_Background.width;
		Image_Background.transform.localPosition = backgroundPos;
		
		//
		Vector3 labelPos = Label_SkillName.transform.localPosition;
		labelPos.x = Image_Background.width;
		Label_SkillName.transform.localPosition = labelPos;
		
		//
		m_isShowing = false;
	}
	
	public bool IsShowing()
	{
		return m_isShowing;
	}

	//
	//-------------------------------------------------------------

	private void updateEnemyImage(int _npcID)
	{
		Vector2 dimensions = Image_Enemy.pixelDimensions;
		Vector2 lowerLeftPixel = Image_Enemy.lowerLeftPixel;
		
		// Five pictures per row, seven rows per sheet, 35 ids per sheet: id 1042 gives 42, column
		// (41 % 5) + 1 = 2 and row 41 / 5 + 1 = 9, which the second sheet shifts to row 2.
		int containtNPCID	= _npcID - Mathf.FloorToInt(_npcID*0.001f)*1000;
		int number			= (containtNPCID-1)%HORIZONTAL_COUNT + 1;
		int ascii			= Mathf.FloorToInt((containtNPCID-1)/HORIZONTAL_COUNT) + 1;
		
		Texture2D texture;
		// Ids above 1070 use the third sheet shifted by 14 rows, and ids above 1035 the second
		// shifted by 7, so each sheet's first id lands on row 1.
		if (_npcID > 1070)
		{
			texture = Resources.Load("EnemiesImage/Image_EnemiesSkill3") as Texture2D;
			ascii -= Mathf.FloorToInt(14);
		}
		else if (_npcID > 1035)
		{
			texture = Resources.Load("EnemiesImage/Image_EnemiesSkill2") as Texture2D;
			ascii -= Mathf.FloorToInt(7);
		}
		else
		{
			texture = Resources.Load("EnemiesImage/Image_EnemiesSkill1") as Texture2D;
		}
		Image_Enemy.SetTexture(texture);
		
		// One column per picture here, unlike the paired columns on the gauge: column 2 gives x =
		// one width.
		lowerLeftPixel.x = dimensions.x*number - dimensions.x;
		lowerLeftPixel.y = dimensions.y*ascii;
		Image_Enemy.SetLowerLeftPixel(lowerLeftPixel);
	}
	
	private void onCompleteHide()
	{
		// Snaps both parts to the hidden position once the background's slide-out ends.
		Vector3 backgroundPos = Image_Background.transform.localPosition;
		backgroundPos.x = Image_Background.width;
		Image_Background.transform.localPosition = backgroundPos;
		
		//
		Vector3 labelPos = Label_SkillName.transform.localPosition;
		labelPos.x = Image_Background.width;
		Label_SkillName.transform.localPosition = labelPos;
	}
}
