/*
 * A settings tab that shows four preferences in radio groups: control type, vibration, effect
 * sound and BGM. It writes user changes back to PreferenceManager. When the panel starts
 * appearing, it pushes the saved preferences into the radios; change listeners are attached only
 * after it has finished appearing, and dismissStart removes them. Every on/off group uses index 0
 * for on and index 1 for off, and the control group maps indices 0 to 2 to three control types.
 * Label texts are loaded once in initialize and afterwards only shown or hidden.
 */
using UnityEngine;
using OmnibusLibrary;
using SelveLin;

/// <summary>
/// 설정창 cclass.
/// </summary>
public class ConfigTabPanel : BasePanel
{
    #region Member Variables

    #region UIs

    /// <summary>
    /// Index 0 is AttendartsButton, 1 is ConsoleButton and 2 is Slide, as mapped by SetControlType
    /// and GetSelectedControlType.
    /// </summary>
    public UIRadioButtonGroup RadioGroup_Control;
    /// <summary>
    /// For this group and the next two, index 0 means on and index 1 means off.
    /// </summary>
    public UIRadioButtonGroup RadioGroup_Effect;
    public UIRadioButtonGroup RadioGroup_BGM;
	public UIRadioButtonGroup RadioGroup_Vibrate;

    public BaseUIButton Button_CutScene;

    public GUITextDelegator GUIText_Label_Language;
    public GUITextDelegator GUIText_Label_Control;
    public GUITextDelegator GUIText_Label_Effect;
    public GUITextDelegator GUIText_Label_BGM;
    public GUITextDelegator GUIText_Label_Vibrate;
	
    public GUITextDelegator GUIText_Language;
    public GUITextDelegator GUIText_ControlA;
    public GUITextDelegator GUIText_ControlB;
    public GUITextDelegator GUIText_ControlC;
    public GUITextDelegator GUIText_EffectOff;
    public GUITextDelegator GUIText_EffectOn;
    public GUITextDelegator GUIText_BGMOff;
    public GUITextDelegator GUIText_BGMOn;
    public GUITextDelegator GUIText_VibrateOff;
    public GUITextDelegator GUIText_VibrateOn;

    #endregion


	#endregion



    #region Functions
    
    #region
    
    /// <summary>
    /// 조작 방식 적용.
    /// </summary>
    /// <param name="_type">The _type.</param>
    public void SetControlType(ControlType _type)
    {
        // Types outside the three mapped cases fall back to index 0.
        int index = 0;

        switch (_type)
        {
            case ControlType.AttendartsButton:
                index = 0;
                break;

            case ControlType.ConsoleButton:
                index = 1;
                break;

            case ControlType.Slide:
                index = 2;
                break;

            default:
                index = 0;
                break;
        }

        // Only moves the radio; unlike the sound setters, this does not write the preference.
        RadioGroup_Control.SetSelectByIndex(index);
    }


	/// <summary>
	/// 진동 가능 여부 적용.
	/// </summary>
	/// <param name="_isEnable">The _is enable.</param>
	public void SetEnableVibrate(bool _isEnable)
	{
		int selectedValue = 1;

		if (_isEnable)
		{
			selectedValue = 0;
		}
		// Only selects the radio; the preference is written by onChangeVibrate when the user
		// changes it.
		RadioGroup_Vibrate.SetSelectByIndex(selectedValue);
	}

    /// <summary>
    /// 효과음 적용.
    /// </summary>
    /// <param name="_isEnable">The _is enable.</param>
    public void SetEnableEffectSound(bool _isEnable)
    {
        int selectedValue = 1;

        if (_isEnable)
        {
            selectedValue = 0;
        }

        // Unlike SetControlType and SetEnableVibrate, this also stores the value in
        // PreferenceManager before selecting the radio.
        PreferenceManager.Instance.EnableEffectSound = _isEnable;
        RadioGroup_Effect.SetSelectByIndex(selectedValue);
    }

    /// <summary>
    /// BGM 적용.
    /// </summary>
    /// <param name="_isEnable">The _is enable.</param>
    public void SetEnableBGM(bool _isEnable)
    {
        int selectedValue = 1;

        if (_isEnable)
        {
            selectedValue = 0;
        }

        PreferenceManager.Instance.EnableBGM = _isEnable;
        RadioGroup_BGM.SetSelectByIndex(selectedValue);

    }

    #endregion



    #region Get

    /// <summary>
    /// 선택된 조작 방식 얻기.
    /// </summary>
    /// <returns>The selected control type.</returns>
    public ControlType GetSelectedControlType()
    {
        // An index outside 0 to 2 returns ControlType.Button, which SetControlType would show as
        // index 0.
        ControlType type = ControlType.Button;

        int selectedIndex = RadioGroup_Control.GetSelectedIndex();

        switch (selectedIndex)
        {
            case 0:
                type = ControlType.AttendartsButton;
                break;

            case 1:
                type = ControlType.ConsoleButton;
                break;

            case 2:
                type = ControlType.Slide;
                break;
        }

        return type;
    }


	/// <summary>
	/// 진동 가능 여부 얻기.
	/// </summary>
	/// <returns><c>true</c>, if enable vibrate was ised, <c>false</c> otherwise.</returns>
	public bool IsEnableVibrate()
	{
		int selectedIndex = RadioGroup_Vibrate.GetSelectedIndex();
		// Only index 0 counts as on; any other index reads as off.
		bool isSelected = selectedIndex == 0;

		return isSelected;
	}


    /// <summary>
    /// 효과음 적용 여부 확인.
    /// </summary>
    /// <returns><c>true</c>, if enable effect sound was ised, <c>false</c> otherwise.</returns>
    public bool IsEnableEffectSound()
    {
        int selectedIndex = RadioGroup_Effect.GetSelectedIndex();
        bool isSelected = selectedIndex == 0;

        return isSelected;
    }

    /// <summary>
    /// BGM 적용 여부 확인.
    /// </summary>
    /// <returns><c>true</c>, if enable BGM was ised, <c>false</c> otherwise.</returns>
    public bool IsEnableBGM()
    {
        int selectedIndex = RadioGroup_BGM.GetSelectedIndex();
        bool isSelected = selectedIndex == 0;

        return isSelected;
    }

    #endregion



    /// <summary>
    /// Initialize.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();
        // The numbers are string-table IDs; 43 and 44 are shared by the on and off labels of all
        // three switches.
        GUIText_Label_Language.SetText(StringManager.Instance.GetData(34));
        GUIText_Label_Control.SetText(StringManager.Instance.GetData(35));
        GUIText_Label_Effect.SetText(StringManager.Instance.GetData(36));
        GUIText_Label_BGM.SetText(StringManager.Instance.GetData(37));
        GUIText_Label_Vibrate.SetText(StringManager.Instance.GetData(38));
		
        GUIText_Language.SetText(StringManager.Instance.GetData(39));
        GUIText_ControlA.SetText(StringManager.Instance.GetData(40));
        GUIText_ControlB.SetText(StringManager.Instance.GetData(41));
        GUIText_ControlC.SetText(StringManager.Instance.GetData(42));
        GUIText_EffectOff.SetText(StringManager.Instance.GetData(44));
        GUIText_EffectOn.SetText(StringManager.Instance.GetData(43));
        GUIText_BGMOff.SetText(StringManager.Instance.GetData(44));
        GUIText_BGMOn.SetText(StringManager.Instance.GetData(43));
        GUIText_VibrateOff.SetText(StringManager.Instance.GetData(44));
        GUIText_VibrateOn.SetText(StringManager.Instance.GetData(43));


        disableUIs();
    }

    /// <summary>
    /// BringIn일 때.
    /// </summary>
    protected override void bringInStart()
    {
        base.bringInStart();

        // If no PreferenceManager instance exists, the radios keep whatever they showed before.
        if (PreferenceManager.Instance != null)
        {
            // Runs before bringInEnded adds the change listeners, so any change event raised by
            // these calls finds none of this panel's handlers attached.
            SetControlType(PreferenceManager.Instance.UserControl);
            SetEnableVibrate(PreferenceManager.Instance.EnableVibrate);
            SetEnableEffectSound(PreferenceManager.Instance.EnableEffectSound);
            SetEnableBGM(PreferenceManager.Instance.EnableBGM);
        }
    }

    /// <summary>
    /// BringIn이 끝났을 때.
    /// </summary>
    protected override void bringInEnded()
    {
        base.bringInEnded();

        // Listeners are added only once the panel is fully in and removed in dismissStart, so they
        // are attached for a single showing at a time.
        RadioGroup_Control.AddEventListener("change", onChangeControl);
        RadioGroup_Vibrate.AddEventListener("change", onChangeVibrate);
        RadioGroup_BGM.AddEventListener("change", onChangeBGM);
        RadioGroup_Effect.AddEventListener("change", onChangeEffectSound);
        Button_CutScene.AddEventListener("selected", onSelectedCutSceneButton);
        // The cut-scene button is enabled only while the panel is shown; disableUIs turns it off
        // again.
        Button_CutScene.SetEnable(true);
		
        GUIText_Label_Language.SetVisible(true);
        GUIText_Label_Control.SetVisible(true);
        GUIText_Label_Effect.SetVisible(true);
        GUIText_Label_BGM.SetVisible(true);
        GUIText_Label_Vibrate.SetVisible(true);

        GUIText_Language.SetVisible(true);
        GUIText_ControlA.SetVisible(true);
        GUIText_ControlB.SetVisible(true);
        GUIText_ControlC.SetVisible(true);
        GUIText_EffectOff.SetVisible(true);
        GUIText_EffectOn.SetVisible(true);
        GUIText_BGMOff.SetVisible(true);
        GUIText_BGMOn.SetVisible(true);
        GUIText_VibrateOff.SetVisible(true);
        GUIText_VibrateOn.SetVisible(true);
    }

    /// <summary>
    /// 사라짐이 시작됐을 때.
    /// </summary>
    protected override void dismissStart()
    {
        // Removes exactly the five listeners added in bringInEnded.
        Button_CutScene.RemoveEventListener("selected", onSelectedCutSceneButton);
        RadioGroup_Control.RemoveEventListener("change", onChangeControl);
        RadioGroup_Vibrate.RemoveEventListener("change", onChangeVibrate);
        RadioGroup_BGM.RemoveEventListener("change", onChangeBGM);
        RadioGroup_Effect.RemoveEventListener("change", onChangeEffectSound);
		
        disableUIs();

        base.dismissStart();
    }

    #endregion

    #region Member Functions

    /// <summary>
    /// UI 비활성화 처리 함수.
    /// </summary>
    private void disableUIs()
    {
        Button_CutScene.SetEnable(false);

        GUIText_Label_Language.SetVisible(false);
        GUIText_Label_Control.SetVisible(false);
        GUIText_Label_Effect.SetVisible(false);
        GUIText_Label_BGM.SetVisible(false);
        GUIText_Label_Vibrate.SetVisible(false);

        GUIText_Language.SetVisible(false);
        GUIText_ControlA.SetVisible(false);
        GUIText_ControlB.SetVisible(false);
        GUIText_ControlC.SetVisible(false);
        GUIText_EffectOff.SetVisible(false);
        GUIText_EffectOn.SetVisible(false);
        GUIText_BGMOff.SetVisible(false);
        GUIText_BGMOn.SetVisible(false);
        GUIText_VibrateOff.SetVisible(false);
        GUIText_VibrateOn.SetVisible(false);
    }

    /// <summary>
    /// 컷씬 보기 버튼 선택 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onSelectedCutSceneButton(BaseEvent _event)
    {
        WorldMapGUIManager.Instance.PopupPanelManager.OpenCutSceneFromOption();
    }

    /// <summary>
    /// 조작 방식 변경 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onChangeControl(BaseEvent _event)
    {
        // Writes the control type straight back on every change; an unexpected index stores
        // ControlType.Button.
        PreferenceManager.Instance.UserControl = GetSelectedControlType();
    }


	/// <summary>
	/// 진동 모드 변경 시.
	/// </summary>
	/// <param name="_event">The _event.</param>
	private void onChangeVibrate(BaseEvent _event)
	{
		// Stores true only when index 0 is selected.
		PreferenceManager.Instance.EnableVibrate = IsEnableVibrate();
	}

    /// <summary>
    /// BGM 변경 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onChangeBGM(BaseEvent _event)
    {
        int selectedIndex = RadioGroup_BGM.GetSelectedIndex();
        bool isEnable = true;

        // Only index 1 turns BGM off; any other index leaves it on.
        if (selectedIndex == 1)
        {
            isEnable = false;
        }

        PreferenceManager.Instance.EnableBGM = isEnable;
    }

    /// <summary>
    /// 효과음 변경 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onChangeEffectSound(BaseEvent _event)
    {
        int selectedIndex = RadioGroup_Effect.GetSelectedIndex();
        bool isEnable = true;

        // Same rule as for BGM: only index 1 turns effect sound off.
        if (selectedIndex == 1)
        {
            isEnable = false;
        }

        PreferenceManager.Instance.EnableEffectSound = isEnable;
    }
    
    #endregion
}
