/*
 * Runs an in-game progress gauge: the player's icon slides along a bar toward enemy icons while
 * arrow sprites scroll, and a wave change plays as a chain of iTween callbacks. AnimateChangeWave
 * sets m_isAnimating and starts the chain through onCompleteLoaded, onCompleteShot, onUpdateOut
 * and onCompleteOut, which in Stage mode pops in the next enemy and in other modes shifts the
 * enemy queue via onUpdateChange and onCompleteChange. onCompleteAnimate clears the flag, except
 * in a Stage with no waves left, where onCompleteOut clears it itself. While the flag is set,
 * arrows stop, SetCharacterPos is ignored and SetNPCID only stores the id.
 */
using UnityEngine;
using System.Collections;

public class DistanceGauge : DispatcherObject 
{
	private const float ARROW_GAP						= 25.0f;
	private const float GAUGE_BORDER_X					= 90.0f;
	private const float CHAR_GAUGE_LEFT_X				= -100.0f;
	private const float CHAR_GAUGE_RIGHT_X				= 75.0f;
	private const float ENEMY_ORIGIN_X					= 102.0f;
	private const float ENEMY_ORIGIN_Z					= -8.0f;
	
	private const float ENEMIES_GAP						= 15.0f;
	private const float ENEMIES_ALPHA_GAP				= 32.0f;
	
	private const float ARROW_STAGE_LOWER_LEFT_PIXEL_Y	= 151.0f;
	private const float ARROW_INFINITY_LOWER_LEFT_PIXEL_Y = 167.0f;

	//
	//-------------------------------------------------------------
	
	public SimpleSprite Image_CharacterIcon		= null;
	public SimpleSprite Image_FriendIcon		= null;
	public SimpleSprite[] Image_EnemiesIconList	= null;
	public SimpleSprite[] Image_ArrowList		= null;
	
	/// <summary>
	/// Once set, later updateCharacter calls skip the friend branch, hide the friend icon and show
	/// the selected character again.
	/// </summary>
	private bool		m_usedFriend			= false;
	private bool		m_isAnimating			= false;
	private int			m_currentNPCID			= 0;

	//
	//-------------------------------------------------------------

	public DistanceGauge()
		:base(){}
	
	//
	//-------------------------------------------------------------
	
	override public void Awake()
	{
		base.Awake();
		
		//
		m_usedFriend = false;
		m_isAnimating = false;
		m_currentNPCID = 0;
		
		//
		if (GameDataManager.Instance.Mode == SelveLin.GameMode.Stage)
		{
			// Stage mode shows a single enemy, so icons after index 0 are hidden; updateEnemies
			// also touches only index 0 there.
			for (int i = 1; i < Image_EnemiesIconList.Length; i++)
			{
				if (Image_EnemiesIconList[i].gameObject.activeInHierarchy == true)
				{
					Image_EnemiesIconList[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_isAnimating == false && GameManager.Instance.GetGameState() == SelveLin.GameState.Game && GameManager.Instance.IsPause() == false && CaveManager.Instance.IsRollingCave() == false)
		{
			updateArrows(Time.smoothDeltaTime);
		}
	}
	
	//
	//-------------------------------------------------------------

	public void Initialize()
	{
		updateArrowUIs();
		updateCharacter();
		updateEnemies();
	}
	
	public void SetNPCID(int _npcID)
	{
		m_currentNPCID = _npcID;
		
		//
		if (m_isAnimating == false)
		{
			// While animating, the refresh waits for onCompleteOut or onCompleteChange, which call
			// updateEnemies with the stored id.
			updateEnemies();
		}
	}
	
	public void SetCharacterPos(float _curr, float _total)
	{
		if (m_isAnimating == false)
		{
			// The icon runs from -100 when _curr equals _total to 75 when _curr is 0; distance is
			// 175, so _curr 30 of 120 gives percent 0.75 and x = -100 + 131.25 = 31.25.
			float percent = 1.0f - _curr/_total;
			float distance = Mathf.Abs(CHAR_GAUGE_LEFT_X) + Mathf.Abs(CHAR_GAUGE_RIGHT_X);
			
			Vector3 position = Image_CharacterIcon.transform.localPosition;
			position.x = CHAR_GAUGE_LEFT_X + distance*percent;
			Image_CharacterIcon.transform.localPosition = position;
		}
	}
	
	public void AnimateChangeWave()
	{
		if (m_isAnimating == false)
		{
			//
			m_isAnimating = true;
			
			//
			Hashtable parameters = new Hashtable();
			// First step: the character icon moves to local x 25 in 0.5 s, then onCompleteLoaded
			// dashes it to the border at x 90 in 0.075 s.
			parameters.Add("x", ARROW_GAP);
			parameters.Add("time", 0.5f);
			parameters.Add("islocal", true);
			parameters.Add("easetype",  iTween.EaseType.easeOutQuart);
			parameters.Add("oncompletetarget", base.gameObject);
			parameters.Add("oncomplete", "onCompleteLoaded");
			iTween.MoveTo(Image_CharacterIcon.gameObject, parameters);
		}
	}

	//
	//-------------------------------------------------------------

	private void updateArrowUIs()
	{
		foreach (SimpleSprite sprite in Image_ArrowList)
		{
			Vector2 lowerLeftPixel = sprite.lowerLeftPixel;
			if (GameDataManager.Instance.Mode == SelveLin.GameMode.Stage)
			{
				lowerLeftPixel.y = ARROW_STAGE_LOWER_LEFT_PIXEL_Y;
			}
			else
			{
				lowerLeftPixel.y = ARROW_INFINITY_LOWER_LEFT_PIXEL_Y;
			}
			sprite.SetLowerLeftPixel(lowerLeftPixel);
		}
	}
	
	private void updateArrows(float _frameTime)
	{
		// Step is speed times frame time, rounded to one decimal, then scaled by 5: speed 12 at
		// 0.0167 s gives 0.2004, rounded to 0.2, so arrows move 1.0 unit.
		float distance = Mathf.Round(GameManager.Instance.GetMoveSpeed() * _frameTime * 10.0f)*0.1f*5.0f;
		for (int i = 0; i < Image_ArrowList.Length; i++)
		{
			Vector3 position = Image_ArrowList[i].transform.localPosition;
			if (position.x >= GAUGE_BORDER_X)
			{
				position.x = GAUGE_BORDER_X;
			}
			else
			{
				//
				position.x += distance;
				
				//
				int previousIndex = (i == 0) ? Image_ArrowList.Length-1 : i-1;
				// Arrows reaching the border are parked there; once this arrow passes x -65, a
				// parked previous arrow (index 0 wraps to the last) is moved ARROW_GAP behind it,
				// so the arrows cycle endlessly.
				if (position.x >= -65.0f)
				{
					if (Image_ArrowList[previousIndex].transform.localPosition.x >= GAUGE_BORDER_X)
					{
						Vector3 previousPos = Image_ArrowList[previousIndex].transform.localPosition;
						previousPos.x = position.x - ARROW_GAP;
						Image_ArrowList[previousIndex].transform.localPosition = previousPos;
					}
				}
			}

			//
			Image_ArrowList[i].transform.localPosition = position;
		}
	}
	
	private void updateCharacter()
	{
		int characterIndex = CharacterUtility.ConvertCharacterNameToIndex(UserDataManager.Instance.GetSelectedCharacterName());
		Vector2 dimensions = Image_CharacterIcon.pixelDimensions;

		Vector2 lowerLeftPixel = Image_CharacterIcon.lowerLeftPixel;
		// Columns are 1-based: index 1 gives x 0, and index 3 gives twice the icon width.
		lowerLeftPixel.x = dimensions.x * characterIndex - dimensions.x;
		
		//
		Image_FriendIcon.gameObject.SetActive(false);
		// With a friend account set: if the friend is not in use, its picture goes on the separate
		// friend icon; if it is, the main icon takes the friend's column instead and m_usedFriend
		// is set.
		if (m_usedFriend == false && GameDataManager.Instance.FriendAccountSeq != string.Empty)
		{
			int friendCharIndex = GameDataManager.Instance.FriendCharID;
			Vector2 friendPixelDimensions = Image_FriendIcon.pixelDimensions;
			Vector2 friendLowerLeftPixel = Image_FriendIcon.lowerLeftPixel;
			if (GameDataManager.Instance.IsUseFriend == false)
			{
				friendLowerLeftPixel.x = friendPixelDimensions.x * friendCharIndex - friendPixelDimensions.x;
				Image_FriendIcon.SetLowerLeftPixel(friendLowerLeftPixel);
				Image_FriendIcon.gameObject.SetActive(true);
			}
			else
			{
				lowerLeftPixel.x = friendPixelDimensions.x * friendCharIndex - friendPixelDimensions.x;
				m_usedFriend = true;
			}
		}
		
		Image_CharacterIcon.SetLowerLeftPixel(lowerLeftPixel);
	}
	
	private void updateEnemies()
	{
		int length = Image_EnemiesIconList.Length;
		if (GameDataManager.Instance.Mode == SelveLin.GameMode.Stage)
		{
			length = 1;
		}

		for (int i = 0; i < length; i++)
		{
			Vector2 dimensions = Image_EnemiesIconList[i].pixelDimensions;
			Vector2 lowerLeftPixel = Image_EnemiesIconList[i].lowerLeftPixel;

			int npcID = m_currentNPCID + i;
			if (GameDataManager.Instance.Mode == SelveLin.GameMode.Stage)
			{
				bool isFindNPCID = false;
				// In Stage mode, an id not found in EnemyIDList is replaced by the list entry at
				// the current wave index.
				for (int j = 0; j < GameDataManager.Instance.EnemyIDList.Length; j++)
				{
					if (GameDataManager.Instance.EnemyIDList[j] == npcID)
					{
						isFindNPCID = true;
						break;
					}
				}
				
				if (isFindNPCID == false)
				{
					npcID = GameDataManager.Instance.EnemyIDList[GameManager.Instance.GetCurrentWave()];
				}
			}
			else if (GameDataManager.Instance.NpcList.ContainsKey(npcID) == false)
			{
				// Outside Stage mode, an id missing from NpcList falls back to a fixed id.
				npcID = 1006;
			}
			
			// Only the last three digits choose the picture, five per row: id 1007 gives 7, number
			// (6 % 5) + 1 = 2 and row 6 / 5 + 1 = 2.
			int containtNPCID	= npcID - Mathf.FloorToInt(npcID*0.001f)*1000;
			int number			= (containtNPCID-1)%5 + 1;
			int ascii			= Mathf.FloorToInt((containtNPCID-1)/5) + 1;
			
			// Each id owns a pair of columns, so number 2 gives x = 2 widths; the first icon uses
			// the left column of the pair and the other icons the right one.
			lowerLeftPixel.x = dimensions.x*2.0f*number - dimensions.x*2.0f;
			lowerLeftPixel.y = dimensions.y*ascii;
			if (i != 0)
			{
				lowerLeftPixel.x += dimensions.x;
			}
			Image_EnemiesIconList[i].SetLowerLeftPixel(lowerLeftPixel);
		}
	}
	
	//
	//
	//
	
	private void onCompleteLoaded()
	{
		Hashtable parameters = new Hashtable();
		parameters.Add("x", GAUGE_BORDER_X);
		parameters.Add("time", 0.075f);
		parameters.Add("islocal", true);
		parameters.Add("easetype",  iTween.EaseType.easeOutQuad);
		parameters.Add("oncompletetarget", base.gameObject);
		parameters.Add("oncomplete", "onCompleteShot");
		iTween.MoveTo(Image_CharacterIcon.gameObject, parameters);
	}
	
	private void onCompleteShot()
	{
		Hashtable parameters = new Hashtable();
		parameters.Add("from", 0);
		parameters.Add("to", 1);
		parameters.Add("time", 1.25f);
		parameters.Add("easetype",  iTween.EaseType.easeOutQuart);
		parameters.Add("onupdate", "onUpdateOut");
		parameters.Add("oncomplete", "onCompleteOut");
		
		// The effect is parented to the gauge at the first enemy icon's x and destroyed by
		// onCompleteEffect when it reports completion; a null result just skips it.
		BaseEffect effect = EffectManager.Instance.CreateEffect("25135");	
		if (effect != null)
		{
			effect.transform.parent = base.gameObject.transform;
			effect.transform.localPosition = new Vector3(Image_EnemiesIconList[0].transform.localPosition.x, 0.0f, -10.0f);
			effect.AddEventListener("complete", onCompleteEffect);
			effect.PlayEffect();
		}
		
		// Drives onUpdateOut from 0 to 1 over 1.25 s while the first enemy icon spins ten full
		// turns over the same time.
		iTween.ValueTo(base.gameObject, parameters);
		iTween.RotateTo(Image_EnemiesIconList[0].gameObject, new Vector3(0.0f, 0.0f, 360.0f*10), 1.25f);
	}
	
	private void onCompleteEffect(BaseEvent _event)
	{
		DispatcherObject effect = _event.GetTarget().GetComponent<DispatcherObject>();
		effect.RemoveEventListener("complete", onCompleteEffect);
		GameObject.Destroy(effect.gameObject);
	}
	
	private void onUpdateOut(float _value)
	{
		Vector3 position = Image_EnemiesIconList[0].transform.localPosition;
		// The enemy icon arcs away: at value 1, x = 102 + 250 = 352 and y = 120, while its scale
		// grows from 1 to 1.75.
		position.x = ENEMY_ORIGIN_X + 250.0f*Mathf.Sin(MathUtility.Deg2Rad(_value*90.0f));
		position.y = 120.0f*_value;
		Image_EnemiesIconList[0].transform.localPosition = position;
		
		//
		Vector3 size = Image_EnemiesIconList[0].transform.localScale;
		size.x = 1.0f + 0.75f*_value;
		size.y = 1.0f + 0.75f*_value;
		Image_EnemiesIconList[0].transform.localScale = size;
		
		//
		if (GameDataManager.Instance.Mode == SelveLin.GameMode.Infinite ||
			(GameDataManager.Instance.Mode == SelveLin.GameMode.Stage &&	GameManager.Instance.GetCurrentWave() < GameDataManager.Instance.EnemyIDList.Length))
		{
			// Only in Infinite mode, or in Stage mode while the current wave index is below the
			// EnemyIDList length, does the character icon slide back from 75 to -100 as the value
			// goes from 0 to 1.
			float distance = Mathf.Abs(CHAR_GAUGE_LEFT_X) + Mathf.Abs(CHAR_GAUGE_RIGHT_X);
			Vector3 dest = Image_CharacterIcon.transform.localPosition;
			dest.x = CHAR_GAUGE_LEFT_X + distance*(1.0f-_value);
			Image_CharacterIcon.transform.localPosition = dest;
		}
	}
	
	/// <summary>
	/// In Stage mode with waves left, the first enemy is reset, refreshed and popped in; with none
	/// left, only the flag is cleared, leaving the icon where it flew off; other modes shift the
	/// enemy queue.
	/// </summary>
	private void onCompleteOut()
	{
		if (GameDataManager.Instance.Mode == SelveLin.GameMode.Stage)
		{
			if (GameManager.Instance.GetCurrentWave() < GameDataManager.Instance.EnemyIDList.Length)
			{
				//
				Image_EnemiesIconList[0].transform.localPosition = new Vector3(ENEMY_ORIGIN_X, 0.0f, ENEMY_ORIGIN_Z);
				// Zero scale lets ScaleTo grow the new enemy from nothing with an elastic ease,
				// after which onCompleteAnimate resets its rotation and clears the flag.
				Image_EnemiesIconList[0].transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
				
				//
				updateEnemies();
				
				//
				Hashtable parameters = new Hashtable();
				parameters.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
				parameters.Add("time", 0.5f);
				parameters.Add("easetype",  iTween.EaseType.easeOutElastic);
				parameters.Add("oncompletetarget", base.gameObject);
				parameters.Add("oncomplete", "onCompleteAnimate");
				iTween.ScaleTo(Image_EnemiesIconList[0].gameObject, parameters);
			}
			else
			{
				m_isAnimating = false;
			}
		}
		else
		{
			Image_EnemiesIconList[0].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
			//
			Hashtable parameters = new Hashtable();
			parameters.Add("from", 0);
			parameters.Add("to", 1);
			parameters.Add("easetype",  iTween.EaseType.easeOutQuart);
			parameters.Add("time", 0.25f);
			parameters.Add("onupdate", "onUpdateChange");
			parameters.Add("oncomplete", "onCompleteChange");
			iTween.ValueTo(base.gameObject, parameters);
		}
	}
	
	private void onUpdateChange(float _value)
	{
		for (int i = 1; i < Image_EnemiesIconList.Length; i++)
		{
			Vector3 position = Image_EnemiesIconList[i].transform.localPosition;
			// Icons from index 1 slide one gap left and brighten one alpha step: icon 1 moves from
			// x 117 and alpha 224/255 to x 102 and 256/255, taking the slot ahead of it.
			position.x = ENEMY_ORIGIN_X + ENEMIES_GAP*i - ENEMIES_GAP*_value;
			Image_EnemiesIconList[i].transform.localPosition = position;
			
			//
			Color color = Image_EnemiesIconList[i].Color;
			color.a = (256 - ENEMIES_ALPHA_GAP*i + ENEMIES_ALPHA_GAP*_value)/255.0f;
			Image_EnemiesIconList[i].SetColor(color);
		}
	}
	
	/// <summary>
	/// Refreshes the pictures from the stored id first, then snaps every icon back to its slot at x
	/// = 102 + 15·i, y 0 and alpha (256 - 32·i)/255, before ending the animation.
	/// </summary>
	private void onCompleteChange()
	{
		//
		updateEnemies();
		
		//
		for (int i = 0; i < Image_EnemiesIconList.Length; i++)
		{
			Vector3 position = Image_EnemiesIconList[i].transform.localPosition;
			position.x = ENEMY_ORIGIN_X + ENEMIES_GAP*i;
			position.y = 0.0f;
			Image_EnemiesIconList[i].transform.localPosition = position;

			//
			Color color = Image_EnemiesIconList[i].Color;
			color.a = (256 - ENEMIES_ALPHA_GAP*i)/255.0f;
			Image_EnemiesIconList[i].SetColor(color);
		}
		
		//
		onCompleteAnimate();
	}
	
	private void onCompleteAnimate()
	{
		// RotateTo in onCompleteShot spun the first icon ten turns; the rotation is zeroed so the
		// icon stands upright again.
		Image_EnemiesIconList[0].transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		
		//
		m_isAnimating = false;
	}
}
