/*
 * Drives a character display panel. It spawns a 3D model of the chosen character under its own
 * camera, lets drags turn the model, and keeps the nearby buttons, grade labels, lock icons and
 * cloth and rune icons in step with the user's data. Start calls Initialize, which attaches the
 * button and drag listeners. ChangeShowCharacterByName then builds the model, and
 * ChangeCharacterCloth, ChangeRune and UpdateCharacterInfo fill in its details. Drag events rotate
 * the model in fixed steps, and after a drag completes an iTween tween eases it back to face 180
 * degrees. The lock icons over the cloth and rune buttons are recomputed each time from the
 * selected character's refine level in UserDataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterSelector : BaseUIObject
{
	/// <summary>
	/// Camera viewport x, as a fraction of screen width, used while the info panel is hidden. Only
	/// rect.x changes, so width and height stay as set in the scene.
	/// </summary>
	private const float VIEWPORT_POS_X_MAIN = 0.18f;
	/// <summary>
	/// Viewport x used while the info panel is open; ShowCharacterInfoPanel and
	/// HideCharacterInfoPanel switch between these two values.
	/// </summary>
	private const float VIEWPORT_POS_X_CHARACTER_INFO = 0.25f;

	/// <summary>
	/// Multiplier applied to the prefab's own local scale when a model spawns, so a prefab at scale
	/// 1 shows at 2.
	/// </summary>
	private const float SHOW_SCALE = 2f;
	/// <summary>
	/// Degrees the model turns for each "left" or "right" drag event; left is positive and right
	/// negative.
	/// </summary>
	private const float ROTATE_ANGLE = 10f;

	public BaseUIObject DragableArea = null;
	public CharacterTooltipIndicator CharacterTooltip = null;
	public BaseUIButton Button_Prev = null;
	public BaseUIButton Button_Next = null;
	public BaseUIButton Button_Cloth = null;
	public AlarmableUIButton Button_Rune = null;
	public SimpleSprite Image_Locker_Cloth = null;
	public SimpleSprite Image_Locker_Rune = null;
	public GameObject Panel_Lock = null;
	public BaseItemImage Image_ClothIcon = null;
	public RuneImage Image_RuneIcon = null;
	public BaseLabel Label_CharacterName = null;
	public GUITextDelegator GUIText_CharGrade = null;
	public GUITextDelegator GUIText_RuneGrade = null;
	public GUITextDelegator GUIText_LockDesc1 = null;
	public GUITextDelegator GUIText_LockDesc2 = null;
    public Camera CharacterCamera = null;

	/// <summary>
	/// Name of the model currently shown. Initialize resets it to None, so the first
	/// ChangeShowCharacterByName call with a real name always spawns a model.
	/// </summary>
	private SelveLin.CharacterName m_selectedCharacterName = SelveLin.CharacterName.None;
	private UICharacter m_selectedCharacter = null;
	/// <summary>
	/// Cached transform of m_selectedCharacter. It is cleared before the model is destroyed, and
	/// RotateCharacter and revertRotate read it.
	/// </summary>
	private Transform m_characterTransform = null;

    public override void Awake( ) {
        base.Awake();
    }

	void Start () 
	{
		Initialize();
	}

	void Update () 
	{
	
	}

	/// <summary>
	/// Slides the character camera to the info-panel position and shows the model if one exists.
	/// </summary>
	public void ShowCharacterInfoPanel()
	{
		Rect viewport = CharacterCamera.rect;
		viewport.x = VIEWPORT_POS_X_CHARACTER_INFO;

        CharacterCamera.rect = viewport;

		if( m_selectedCharacter != null )
		{
			m_selectedCharacter.gameObject.SetActive( true );
		}
	}

	public void HideCharacterInfoPanel()
	{
		Rect viewport = CharacterCamera.rect;
		viewport.x = VIEWPORT_POS_X_MAIN;

        CharacterCamera.rect = viewport;

		if( m_selectedCharacter != null )
		{
			m_selectedCharacter.gameObject.SetActive( false );
		}
	}

	public void ShowLockPanel( string _desc1, string _desc2 )
	{
		Panel_Lock.SetActive(true);

		GUIText_LockDesc1.SetText( _desc1 );
		GUIText_LockDesc2.SetText( _desc2 );

		GUIText_LockDesc1.SetVisible(true);
		GUIText_LockDesc2.SetVisible(true);
	}

	public void HideLockPanel()
	{
		Panel_Lock.SetActive(false);

		GUIText_LockDesc1.SetVisible(false);
		GUIText_LockDesc2.SetVisible(false);
	}

	public override void SetEnable( bool _value )
	{
		// Prev and Next first take the requested state and are then forced off when the user owns
		// one character or none, so enabling never allows cycling through a single character.
		Button_Prev.SetEnable(_value);
		Button_Next.SetEnable(_value);

		if (_value == true && UserDataManager.Instance.GetCharacterNameList().Count <= 1 )
		{
			Button_Prev.SetEnable(false);
			Button_Next.SetEnable(false);
		}

		Button_Cloth.SetEnable(_value);
		Button_Rune.SetEnable(_value);
		Label_CharacterName.gameObject.SetActive(_value);

		if (_value == true)
		{
			// The lock icons show only for a character at refine level 0. Refine level 3, for
			// example, hides both, and disabling hides them regardless of level.
			int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(UserDataManager.Instance.GetSelectedCharacterName()).RefineLevel;

			bool isActive = _value;

			if ( refineLevel > 0 )
			{
				isActive = false;
			}

			Image_Locker_Cloth.gameObject.SetActive(isActive);
			Image_Locker_Rune.gameObject.SetActive(isActive);
		}
		else
		{
			Image_Locker_Cloth.gameObject.SetActive(false);
			Image_Locker_Rune.gameObject.SetActive(false);
		}

		GUIText_CharGrade.SetVisible(_value);
		GUIText_RuneGrade.SetVisible(_value);

		DragableArea.SetVisible(_value);
		CharacterTooltip.SetEnable(_value);

		base.SetEnable(_value);
	}

	/// <summary>
	/// Prev and Next are hidden whatever the value. When showing, each grade label reappears only
	/// if its text is not "0"; when hiding, both are always hidden.
	/// </summary>
	public override void SetVisible( bool _value )
	{
		Button_Prev.SetVisible(false);
		Button_Next.SetVisible(false);

		Button_Cloth.SetVisible(_value);
		Button_Rune.SetVisible(_value);
		Label_CharacterName.gameObject.SetActive(_value);

		if (_value == true)
		{
			if ( GUIText_CharGrade.GetText() != "0" )
			{
				GUIText_CharGrade.SetVisible(true);
			}

			if ( GUIText_RuneGrade.GetText() != "0" )
			{
				GUIText_RuneGrade.SetVisible(true);
			}

			int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(UserDataManager.Instance.GetSelectedCharacterName()).RefineLevel;

			bool isActive = _value;

			if ( refineLevel > 0 )
			{
				isActive = false;
			}

			Image_Locker_Cloth.gameObject.SetActive(isActive);
			Image_Locker_Rune.gameObject.SetActive(isActive);
		}
		else
		{
			Image_Locker_Cloth.gameObject.SetActive(false);
			Image_Locker_Rune.gameObject.SetActive(false);
			GUIText_CharGrade.SetVisible(false);
			GUIText_RuneGrade.SetVisible(false);
		}

		DragableArea.SetVisible(_value);

		// When a model exists it is toggled along with the panel, and the idle motion is scheduled
		// one second later. changeIdleMotionShowCharacter skips the motion if the model has been
		// hidden by then.
		if( m_selectedCharacter != null )
		{
			m_selectedCharacter.gameObject.SetActive(_value);

			Invoke("changeIdleMotionShowCharacter", 1f);
		}

		CharacterTooltip.SetVisible(_value);

		Image_ClothIcon.gameObject.SetActive(_value);
		Image_RuneIcon.gameObject.SetActive(_value);

		base.SetVisible(_value);
	}

	/// <summary>
	/// Freezes the selector: dragging stops, the icons, name and grade labels are hidden, and the
	/// cloth and rune buttons stop taking input.
	/// </summary>
	public void LockSelection()
	{
		DragableArea.SetEnable(false);

		Image_ClothIcon.gameObject.SetActive(false);
		Image_RuneIcon.gameObject.SetActive(false);
		Label_CharacterName.gameObject.SetActive(false);
		GUIText_CharGrade.SetVisible(false);
		GUIText_RuneGrade.SetVisible(false);
		Button_Prev.SetVisible(false);
		Button_Next.SetVisible(false);
		Button_Cloth.SetEnable(false);
		Button_Rune.SetEnable(false);
	}

	/// <summary>
	/// Rebuilds the visible state from user data instead of remembering what LockSelection hid.
	/// Grade labels depend on their text, lock icons on refine level 0, and the rune icon on the
	/// worn rune having an ID above 0.
	/// </summary>
	public void UnlockSelection()
	{
		DragableArea.SetEnable(true);
		Label_CharacterName.gameObject.SetActive(true);
	
		if ( GUIText_CharGrade.GetText() != "0" )
		{
			GUIText_CharGrade.SetVisible(true);
		}
		
		if ( GUIText_RuneGrade.GetText() != "0" )
		{
			GUIText_RuneGrade.SetVisible(true);
		}
		
		int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(UserDataManager.Instance.GetSelectedCharacterName()).RefineLevel;
		
		bool isActive = true;
		
		if ( refineLevel > 0 )
		{
			isActive = false;
		}
		
		Image_Locker_Cloth.gameObject.SetActive(isActive);
		Image_Locker_Rune.gameObject.SetActive(isActive);

		bool isWear = false;

		if( UserDataManager.Instance.GetWearingRuneInfoByCharacter( UserDataManager.Instance.GetSelectedCharacterName() ).ID > 0 )
		{
			isWear = true;
		}
		
		Image_RuneIcon.gameObject.SetActive( isWear );

		Button_Cloth.SetEnable(true);
		Button_Rune.SetEnable(true);
	}

	/// <summary>
	/// The tooltip is hidden and the model plays its selected motion. A one-shot effect is parented
	/// to the model at its origin with unit scale so it follows the model, and onCompleteEffect
	/// destroys it when it reports "complete".
	/// </summary>
	public void ShowLevelUpEffect()
	{
		if( m_selectedCharacter != null )
		{
			CharacterTooltip.SetVisible(false);

			m_selectedCharacter.SetSelectedMotion();

			BaseEffect effect = EffectManager.Instance.CreateEffect("25020");
			
			if( effect != null )
			{
				effect.transform.parent = m_selectedCharacter.transform;
				effect.transform.localPosition = new Vector3( 0f, 0f, 0f );
				effect.transform.localScale = new Vector3( 1f, 1f ,1f );
				effect.AddEventListener( "complete", onCompleteEffect );
				effect.PlayEffect();
			}
		}
	}

	/// <summary>
	/// Failure feedback only switches the model to its unselected motion; no effect object is
	/// created.
	/// </summary>
	public void ShowFailedEffect()
	{
		if( m_selectedCharacter != null )
		{
			CharacterTooltip.SetVisible(false);

			m_selectedCharacter.SetUnselectedMotion();
		}
	}

	/// <summary>
	/// The rune button's alarm is raised only after the tutorial is complete; turning it off has no
	/// such check.
	/// </summary>
	public void TurnOnAlarmRuneButton()
	{
		if( UserDataManager.Instance.IsCompleteTutorial() )
		{
			Button_Rune.SetAlram( true, true );
		}
	}

	public void TurnOffAlarmRuneButton()
	{
		Button_Rune.SetAlram( false, true );
	}

	public void SetVisibleCharacter( bool _value )
	{
		if( m_selectedCharacter != null )
		{
			m_selectedCharacter.gameObject.SetActive(_value);
		}
	}

	/// <summary>
	/// Does nothing if this name is already shown. Otherwise the pending revert and any running
	/// tweens on the old model are cancelled before it is destroyed, so neither can call back into
	/// it. The new model is then loaded from Resources by the enum's name.
	/// </summary>
	public void ChangeShowCharacterByName( SelveLin.CharacterName _name )
	{
		if( m_selectedCharacterName != _name )
		{
			m_selectedCharacterName = _name;

			if( m_selectedCharacter != null )
			{
				CancelInvoke("revertRotate");
				iTween.Stop( m_selectedCharacter.gameObject );
                m_characterTransform = null;
				Destroy( m_selectedCharacter.gameObject );
			}

            var uiCharacterObj = Instantiate(Resources.Load("UICharacters/" + m_selectedCharacterName.ToString())) as GameObject;
			m_selectedCharacter = uiCharacterObj.GetComponent<UICharacter>();
            m_characterTransform = m_selectedCharacter.transform;
            // Places the new model at local (0, 300, -1), doubles its prefab scale and turns it to
            // 180 degrees about Y, the same angle revertRotate returns it to.
            m_characterTransform.localPosition = new Vector3(0f, 300f, -1f);
            var uiCharacterScale = m_characterTransform.localScale;
            uiCharacterScale *= SHOW_SCALE;
            m_characterTransform.localScale = uiCharacterScale;
            m_characterTransform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

			// Any name not listed in the switch, including None, keeps the GOBILE title.
			SelveLin.LabelType labelType = SelveLin.LabelType.Title_Character_GOBILE;

			switch( m_selectedCharacterName )
			{
			case SelveLin.CharacterName.Goblie:
				labelType = SelveLin.LabelType.Title_Character_GOBILE;
				break;

			case SelveLin.CharacterName.Slime:
				labelType = SelveLin.LabelType.Title_Character_SLIME;
				break;

			case SelveLin.CharacterName.Orcu:
				labelType = SelveLin.LabelType.Title_Character_ORCU;
				break;
				
			case SelveLin.CharacterName.Ggoul:
				labelType = SelveLin.LabelType.Title_Character_GGOUL;
				break;
				
			case SelveLin.CharacterName.Skelton:
				labelType = SelveLin.LabelType.Title_Character_SKELTON;
				break;
				
			case SelveLin.CharacterName.Owooga:
				labelType = SelveLin.LabelType.Title_Character_OWOOGA;
				break;
			}

			Label_CharacterName.SetLabelType(labelType);
			Label_CharacterName.gameObject.SetActive(true);

			// The idle motion starts one second after spawning, and only if the model is still
			// active then.
			Invoke("changeIdleMotionShowCharacter", 1f);
		}
	}

	/// <summary>
	/// Ignores the call when no model is shown or the factory has no texture for the ID. The sub
	/// texture is applied only to models that have a sub model. Passing false for _isUpdateUI
	/// changes the textures without touching the grade label or the cloth icon.
	/// </summary>
	public void ChangeCharacterCloth( int _clothImageID, bool _isUpdateUI = true )
	{
		if( m_selectedCharacter != null )
		{
			if( CharacterClothFactory.HasClothByClothTextureID( _clothImageID ) == true )
			{
				SelveLin.UserCharInfo userCharInfo = UserDataManager.Instance.GetUserCharacterInfoByName( UserDataManager.Instance.GetSelectedCharacterName() );
				SelveLin.ClothInfo itemClothInfo = DBManager.Instance.GetClothInfoByClothImageID( _clothImageID );

				Texture2D mainCloth = CharacterClothFactory.GetMainClothByClothTextureID( _clothImageID );

                string ref_level_string = string.Empty;

                // Refine level becomes the grade text: 0 gives an empty string, 1 to 24 give "Lv.
                // N" (7 gives "Lv. 7"), and 25 or more give "Max".
                if( userCharInfo.RefineLevel > 0 )
                {
					ref_level_string = userCharInfo.RefineLevel <25 ? "Lv. " + userCharInfo.RefineLevel.ToString() : "Max";
                }

				m_selectedCharacter.SetMainCloth( mainCloth );

				if( m_selectedCharacter.HasSubModel() )
				{
					Texture2D subCloth = CharacterClothFactory.GetSubClothByClothTextureID( _clothImageID );
					m_selectedCharacter.SetSubCloth( subCloth );
				}

				if( _isUpdateUI == true )
				{
					GUIText_CharGrade.SetVisible(true);
					GUIText_CharGrade.SetText( ref_level_string );

					Image_ClothIcon.gameObject.SetActive( true );
					Image_ClothIcon.SetItemID( itemClothInfo.ID );	
				}
			}
		}
	}

	/// <summary>
	/// Clears the rune icon and grade first, then shows them again only for a rune with a non-zero
	/// ID. A rune at refine level 4 shows "Lv. 4".
	/// </summary>
	public void ChangeRune( SelveLin.UserRuneInfo _userRuneInfo )
	{
		Image_RuneIcon.gameObject.SetActive(false);

		GUIText_RuneGrade.SetVisible(false);
		GUIText_RuneGrade.SetText( string.Empty );

		if( _userRuneInfo.ID != 0 )
		{
			string ref_level_string = "Lv. " + _userRuneInfo.RefineLevel.ToString();

			GUIText_RuneGrade.SetText( ref_level_string );
			GUIText_RuneGrade.SetVisible(true);
			
			Image_RuneIcon.SetRuneInfo( _userRuneInfo.ID, _userRuneInfo.Grade );
			Image_RuneIcon.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Turns the model about its up axis by ROTATE_ANGLE; it does nothing when no model is shown.
	/// </summary>
	public void RotateCharacter( bool _isLeft )
	{
		if( m_selectedCharacter != null )
		{
			float angle = _isLeft ? ROTATE_ANGLE : -ROTATE_ANGLE;
            m_characterTransform.Rotate(Vector3.up, angle);			
		}
	}

	public void RevertRotateCharacter()
	{
		revertRotate();
	}

	/// <summary>
	/// Stops any tween on the model, including a revert already running. A revert scheduled with
	/// Invoke but not yet started is not cancelled here.
	/// </summary>
	public void StopRevertCharacter()
	{
		iTween.Stop( m_selectedCharacter.gameObject );
	}

	/// <summary>
	/// 초기화.
	/// </summary>
	private void Initialize()
	{
		// Listeners are attached once, from Start. Prev and Next share one handler, which tells
		// them apart by the event target.
		Button_Prev.AddEventListener( "selected", onSelectedButtons );
		Button_Next.AddEventListener( "selected", onSelectedButtons );
		Button_Cloth.AddEventListener( "selected", onSelectedClothButton );
		Button_Rune.AddEventListener( "selected", onSelectedRuneButton );
		// All three drag events go to one handler, which switches on the event type.
		DragableArea.AddEventListener( "left", onEventCharacterShowWindow );
		DragableArea.AddEventListener( "right", onEventCharacterShowWindow );
		DragableArea.AddEventListener( "complete", onEventCharacterShowWindow );
		
		GUIText_CharGrade.SetText( string.Empty );
		GUIText_RuneGrade.SetText( string.Empty );
		
		m_selectedCharacterName = SelveLin.CharacterName.None;
		CharacterTooltip.SetText( string.Empty, false );

		Panel_Lock.SetActive(false);
		GUIText_LockDesc1.SetVisible(false);
		GUIText_LockDesc2.SetVisible(false);

		Button_Prev.SetVisible(false);
		Button_Next.SetVisible(false);
	}

	/// <summary>
	/// If nothing is selected, this first selects Goblie in UserDataManager so the later lookups
	/// always have a character. The tooltip gets a random message for that character, or empty text
	/// when it has none.
	/// </summary>
	public void UpdateCharacterInfo()
	{
		SelveLin.CharacterName name = UserDataManager.Instance.GetSelectedCharacterName();
		
		if( name == SelveLin.CharacterName.None )
		{
			UserDataManager.Instance.SetSelectCharacterByName( SelveLin.CharacterName.Goblie );
			name = UserDataManager.Instance.GetSelectedCharacterName();
		}

		int charIndex = CharacterUtility.ConvertCharacterNameToIndex( name );
		
		List<SelveLin.MessageInfo> messageInfoList = DBManager.Instance.GetMessageInfoListByCharacterIndex( charIndex );
		string message = string.Empty;
		
		if( messageInfoList.Count > 0 )
		{
			// Random.Range with int bounds excludes the upper bound, so the index stays between 0
			// and Count - 1.
			message = messageInfoList[ UnityEngine.Random.Range( 0, messageInfoList.Count ) ].Message;
		}
		
		CharacterTooltip.SetText( message, false );

		int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName( name ).RefineLevel;
		bool isActive = false;
		
		if ( refineLevel == 0 )
		{
			isActive = true;
		}

		bool isActiveRune = false;
		
		if( UserDataManager.Instance.GetWearingRuneInfoByCharacter( name ).ID > 0 )
		{
			isActiveRune = true;
		}

		Image_RuneIcon.gameObject.SetActive( isActiveRune );

		// Prev and Next are enabled only when the user has more than one character.
		Button_Prev.SetEnable(false);
		Button_Next.SetEnable(false);
		
		if (UserDataManager.Instance.GetCharacterNameList().Count > 1 )
		{
			Button_Prev.SetEnable(true);
			Button_Next.SetEnable(true);
		}
		
		Image_Locker_Cloth.gameObject.SetActive(isActive);
		Image_Locker_Rune.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// Invoked by name one second after a model is shown or made visible.
	/// </summary>
	private void changeIdleMotionShowCharacter()
	{
		if( m_selectedCharacter.gameObject.activeInHierarchy == true )
		{
			m_selectedCharacter.SetIdleMotion( true );
		}
	}

	/// <summary>
	/// Eases the model's Y angle from its current value back to 180 over 0.75 seconds, and starts
	/// no tween if it is already at 180. iTween reports progress through the named onupdate and
	/// oncomplete messages on the model's object.
	/// </summary>
	private void revertRotate()
	{
        float fromValue = m_characterTransform.rotation.eulerAngles.y;
        
        if (fromValue != 180f)
        {
            const float toValue = 180f;
            Hashtable valueHash = new Hashtable();
            valueHash.Add("from", fromValue);
            valueHash.Add("to", toValue);
            valueHash.Add("time", 0.75f);
            valueHash.Add("onupdate", "onUpdateRevertRotate");
            valueHash.Add("oncomplete", "onCompleteRevertRotate");
            iTween.ValueTo(m_selectedCharacter.gameObject, valueHash);
        }
	}

	private void onSelectedClothButton( BaseEvent _event )
	{
		WorldMapGUIManager.Instance.PopupPanelManager.OpenCharacterPanel( false );
	}

	private void onSelectedRuneButton( BaseEvent _event )
	{
		WorldMapGUIManager.Instance.PopupPanelManager.OpenRunePanel();
	}

	/// <summary>
	/// Every drag event first cancels a scheduled revert and stops a running one, so dragging
	/// always takes priority. A completed drag schedules the revert after a random delay of 0.75 to
	/// 1.5 seconds.
	/// </summary>
	private void onEventCharacterShowWindow( BaseEvent _event )
	{
		string eventType = _event.GetEventType();

		CancelInvoke("revertRotate");
		iTween.Stop( m_selectedCharacter.gameObject );

		if( eventType == "left" )
		{
			RotateCharacter( true );
		}
		else if( eventType == "right" )
		{
			RotateCharacter( false );
		}
		else if( eventType == "complete" )
		{
			Invoke( "revertRotate", UnityEngine.Random.Range( 0.75f, 1.5f ) );
		}
	}

	/// <summary>
	/// Re-dispatches the press from this selector as a "prev" or "next" event with the button as
	/// target. Any target other than Next counts as "prev".
	/// </summary>
	private void onSelectedButtons( BaseEvent _event )
	{
		GameObject obj = _event.GetTarget();
		string type = "prev";

		if( obj == Button_Next.gameObject )
		{
			type = "next";
		}

		DispatchEvent( new BaseEvent( type, obj ) );
	}

	/// <summary>
	/// Unhooks this handler from the finished effect, then destroys the effect's object.
	/// </summary>
	private void onCompleteEffect( BaseEvent _event )
	{
		DispatcherObject target = _event.GetTarget().GetComponent<DispatcherObject>();
		target.RemoveEventListener( "complete", onCompleteEffect );
		Destroy( target.gameObject );
	}

}
