/*
 * Shows a chosen rune next to a base rune for refining, with the success chance, any bonus from
 * earlier failures and the gold price, and raises a "rune improve" event when the player confirms
 * with enough gold. Callers set the selected rune, the base rune and the failure count through the
 * setters. bringInStart then resets the base rune to a placeholder. bringInEnded redraws the rune
 * details with updateUIs and then the rate, price and button state with updateImprovePercent.
 * dismissStart removes the button listener and hides everything again.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

using SelveLin;

public class RuneImprovePanel : BasePanel
{
    /// <summary>
    /// Multiplier applied to the base rate when the base rune is exactly one grade below the
    /// selected rune.
    /// </summary>
    private const float CORRECT_VALUE_FOR_DOWN_GRADE   = 0.3f;
    /// <summary>
    /// Multiplier for a base rune two grades below; updateImprovePercent also reuses it as the
    /// per-refine-level bonus of the base rune.
    /// </summary>
    private const float CORRECT_VALUE_FOR_TWO_DOWN_GRADE = 0.1f;
    /// <summary>
    /// Opaque black, used for the sub-option text when the selected rune has a sub-option.
    /// </summary>
    static Color SELECTED_TAB_COLOR = new Color(0f, 0.0f, 0.0f, 1.0f);
    /// <summary>
    /// Grey, used for the sub-option text when the rune has no sub-option.
    /// </summary>
    static Color UNSELECTED_TAB_COLOR = new Color(0.7f, 0.7f, 0.7f, 1.0f);

    public RuneImage                        Image_SelectedRuneIcon;
    public RuneImage                        Image_BaseRuneIcon;
    public BaseUIButton                     Button_Improve;
    
    public SpriteText                       Text_Price;

    public GUITextDelegator                 GUIText_SelectedRuneRefineLevel;
    public GUITextDelegator                 GUIText_BaseRuneRefineLevel;
    public GUITextDelegator                 GUIText_RuneName;
    public GUITextDelegator                 GUIText_RuneOption;
    public GUITextDelegator                 GUIText_RuneSubOption;
    public GUITextDelegator                 GUIText_RuneImprovePercent;
    public GUITextDelegator                 GUIText_RuneFailedPercent;
    public GUITextDelegator                 GUIText_RuneImproveDesc;

    private long                            m_selectedUserRuneSeq;
    private long                            m_baseUserRuneSeq;
    /// <summary>
    /// Multiplied by the refine info's FailFixRate to give the extra percentage shown after the
    /// success rate.
    /// </summary>
    private int                             m_failedRefineCount;


    private UserRuneInfo                    m_selectedUserRuneInfo;
    private UserRuneInfo                    m_baseUserRuneInfo;

    /// <summary>
    /// Only stores the rune; nothing is redrawn until updateUIs or updateImprovePercent runs in
    /// BringIn or bringInEnded.
    /// </summary>
    public void SetSelecteUserRuneInfo( long _seq )
    {
        m_selectedUserRuneSeq = _seq;
        m_selectedUserRuneInfo = UserDataManager.Instance.GetUserRuneInfoBySeq( _seq );
    }

    /// <summary>
    /// Redraws only the rate, price, base icon and button state, not the name and option texts.
    /// </summary>
    public void SetBaseUserRuneInfo( long _seq ) 
    {
        m_baseUserRuneSeq = _seq;
        m_baseUserRuneInfo = UserDataManager.Instance.GetUserRuneInfoBySeq(_seq);
        updateImprovePercent();
    }

    public long GetSelectedRuneSeq()
    {
        return m_selectedUserRuneSeq;
    }

    public long GetBaseRuneSeq()
    {
        return m_baseUserRuneSeq;
    }

    /// <summary>
    /// Takes effect the next time updateImprovePercent runs.
    /// </summary>
    public void SetFailedRefineCount( int _failedRefineCount )
    {
        m_failedRefineCount = _failedRefineCount;
    }

    /// <summary>
    /// When enabled, refreshes the rune details and raises the tutorial event before the base class
    /// shows the panel.
    /// </summary>
    public override void BringIn()
    {
        if( m_isEnable ) 
        {
            updateUIs();

            DispatchEvent( new TutorialEvent("finish scene",null, TileType.Normal) );
        }

        base.BringIn();
    }

    /// <summary>
    /// Hides every widget and disables the button so the panel starts blank.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();

        disableUIs();
    }

    protected override void bringInStart()
    {
        base.bringInStart();

        // A seq of -1 hides the base icon, because visibility needs seq > 0, and an ID of 0 keeps
        // the improve button disabled until a real base rune is set.
        m_baseUserRuneSeq = -1;
        m_baseUserRuneInfo = new UserRuneInfo( 0, RuneGrade.C, 0, false);

        // Added on every show and removed in dismissStart, so repeated shows don't stack
        // listeners.
        Button_Improve.AddEventListener( "selected", onSelectedButtons);
    }

    protected override void bringInEnded()
    {
        // Order matters: updateImprovePercent runs last and sets Button_Improve again, so its
        // condition decides the final enabled state.
        updateUIs();
        updateImprovePercent();
        base.bringInEnded();
    }


    protected override void dismissStart()
    {
        Button_Improve.RemoveEventListener("selected", onSelectedButtons);

        disableUIs();
        // Called on every dismissal, after the widgets are hidden.
        UserDataManager.Instance.UncheckNewRunes();
        base.dismissStart();
    }

    private void disableUIs()
    {
        // Also used on a successful improve click, so the button cannot be pressed again until the
        // panel is redrawn.
        Button_Improve.SetEnable(false);
        Text_Price.gameObject.SetActive(false);

        GUIText_SelectedRuneRefineLevel.SetVisible(false);
        GUIText_BaseRuneRefineLevel.SetVisible(false);
        GUIText_RuneName.SetVisible(false);
        GUIText_RuneOption.SetVisible(false);
        GUIText_RuneSubOption.SetVisible(false);
        GUIText_RuneImprovePercent.SetVisible(false);
        GUIText_RuneImproveDesc.SetVisible(false);
        GUIText_RuneFailedPercent.SetVisible(false);
    }

    private void updateUIs()
    {
        StringBuilder sb = new StringBuilder();
        StringBuilder optionSB = new StringBuilder();
        StringBuilder subOptionSB = new StringBuilder();
        StringBuilder refineLevelSB = new StringBuilder();

        Button_Close.SetEnable(true);

        bool enableButton = true;

        // An ID above 0 marks a real rune; otherwise the name, option and level builders stay
        // empty but the labels are still shown with blank text.
        if( m_selectedUserRuneInfo.ID > 0 ) 
        {
            Image_SelectedRuneIcon.gameObject.SetActive(true);
            Image_SelectedRuneIcon.SetRuneInfo(m_selectedUserRuneInfo.ID, m_selectedUserRuneInfo.Grade);
            refineLevelSB.Append( m_selectedUserRuneInfo.RefineLevel.ToString() );

            RuneInfo runeInfo = DBManager.Instance.GetRuneInfoByID( m_selectedUserRuneInfo.ID );

            // A rune already at its maximum refine level cannot be improved, so the button is
            // disabled.
            if( m_selectedUserRuneInfo.RefineLevel == runeInfo.MaxRefineLevel ) 
            {
                enableButton = false;
            }

            // Builds a title such as "B. Name Lv.3" from the grade enum, the DB name and the
            // refine level.
            sb.Append(m_selectedUserRuneInfo.Grade);
            sb.Append(". ");
            sb.Append(runeInfo.Name);
            sb.Append(" Lv.");
            sb.Append(m_selectedUserRuneInfo.RefineLevel.ToString());

            OptionValueInfo optionInfo = new OptionValueInfo(0, 0f, 0f, 0f);
            OptionValueInfo subOptionInfo = new OptionValueInfo(0, 0f, 0f, 0f);

            // Only the first sub-option is shown.
            if(m_selectedUserRuneInfo.SubOptionInfoList.Count >0)
            { 
                subOptionInfo = m_selectedUserRuneInfo.SubOptionInfoList[0];                 
            }

            List<OptionValueInfo> optionValueInfoList = new List<OptionValueInfo>();
            // The main option is the first entry enumerated from the rune's option dictionary.
            foreach ( KeyValuePair<int, OptionValueInfo> item in runeInfo.OptionList)
            {
                optionValueInfoList.Add(item.Value);
            }

            optionInfo = optionValueInfoList[0];

            // The shown value is derived from the option's stored value using the rune's ID, grade
            // and refine level; the grade also picks the per-level increase passed to the
            // description.
            float baseValue = OptionUtility.GetBaseValueByRuneGrade(m_selectedUserRuneInfo.ID, optionInfo.Value, m_selectedUserRuneInfo.Grade, m_selectedUserRuneInfo.RefineLevel);
            RuneGrade baseOptionGrade = m_selectedUserRuneInfo.Grade;
            int baseLevel = m_selectedUserRuneInfo.RefineLevel;

            optionSB.Append( OptionUtility.CreateOptionDescriptionForRune(optionInfo.ID, baseValue, baseLevel, runeInfo.OptionIncreaseValueList[baseOptionGrade], 0) );

            if( subOptionInfo.ID > 0 ) 
            {
                GUIText_RuneSubOption.SetColor( SELECTED_TAB_COLOR );
                // Level 1 and an increase of 0, so the sub-option is described with its stored
                // value as is.
                subOptionSB.Append( OptionUtility.CreateOptionDescriptionForRune(subOptionInfo.ID, subOptionInfo.Value, 1, 0f, 0) );
            }
            else
            {
                GUIText_RuneSubOption.SetColor( UNSELECTED_TAB_COLOR );
                subOptionSB.Append( StringManager.Instance.GetData(203 ) );
            }

            // Without a real base rune there is nothing to refine with, so the button stays off.
            if( enableButton == true && m_baseUserRuneInfo.ID <= 0 ) 
            {
                enableButton = false;
            }
        }

        // The placeholder seq of -1 keeps the base icon hidden.
        Image_BaseRuneIcon.gameObject.SetActive( m_baseUserRuneSeq > 0 );
        Image_BaseRuneIcon.SetRuneInfo(m_baseUserRuneInfo.ID, m_baseUserRuneInfo.Grade);
        Button_Improve.SetEnable(enableButton);
        


        // Hides the level label when no rune was selected, because the builder stays empty in that
        // case.
        GUIText_SelectedRuneRefineLevel.SetVisible( refineLevelSB.ToString() != string.Empty );
        GUIText_RuneName.SetVisible(true);
        GUIText_RuneOption.SetVisible( true );
        GUIText_RuneSubOption.SetVisible( true );
        GUIText_RuneImproveDesc.SetVisible( true );

        GUIText_SelectedRuneRefineLevel.SetText( refineLevelSB.ToString());
        GUIText_RuneName.SetText(sb.ToString());

        GUIText_RuneOption.SetText(optionSB.ToString());
        GUIText_RuneSubOption.SetText(subOptionSB.ToString());
        GUIText_RuneImproveDesc.SetText( StringManager.Instance.GetData( 207 ) );
    }

    private void updateImprovePercent() 
    {
        float baseRate = 0f;
        float failedRate = 0f;

        StringBuilder sb1 = new StringBuilder();
        StringBuilder sb2 = new StringBuilder();
        StringBuilder priceSb = new StringBuilder();
        StringBuilder refineLevelSB = new StringBuilder();

        // Refine data is keyed by the selected rune's grade and level and supplies the base rate,
        // the per-failure bonus and the gold price.
        RuneRefineInfo refineInfo = UserDataManager.Instance.GetRuneRefineInfo(m_selectedUserRuneInfo.Grade, m_selectedUserRuneInfo.RefineLevel);

        // With no base rune both rates stay 0, so the text shows "--" and no failure bonus.
        if( m_baseUserRuneInfo.ID > 0 ) 
        {
            baseRate = refineInfo.BaseRate;

            // Grade matrix: a base rune of the same grade keeps the rate, a higher grade sets it
            // to 1, and a lower grade scales it down. For example, a selected A with a C base and
            // BaseRate 0.5 gives 0.5 * 0.1 = 0.05.
            switch( m_selectedUserRuneInfo.Grade )
            {
                case RuneGrade.C : 
                    switch( m_baseUserRuneInfo.Grade ) 
                    {
                        case RuneGrade.C : baseRate = baseRate * 1f; break;
                        case RuneGrade.B : baseRate = 1f; break;
                        case RuneGrade.A : baseRate = 1f; break;
                    }
                
                    break;
                case RuneGrade.B :
                    switch( m_baseUserRuneInfo.Grade ) 
                    {
                        case RuneGrade.C : baseRate = baseRate * CORRECT_VALUE_FOR_DOWN_GRADE; break;
                        case RuneGrade.B : baseRate = baseRate * 1; break;
                        case RuneGrade.A : baseRate = 1f; break;
                    }
                    break;
                case RuneGrade.A :
                    switch( m_baseUserRuneInfo.Grade ) 
                    {
                        case RuneGrade.C : baseRate = baseRate * CORRECT_VALUE_FOR_TWO_DOWN_GRADE; break;
                        case RuneGrade.B : baseRate = baseRate * CORRECT_VALUE_FOR_DOWN_GRADE; break;
                        case RuneGrade.A : baseRate = baseRate * 1; break;
                    }
                    break;

            }

            // Rates below 1 gain 10% per base refine level above 1. For example, 0.05 with a level
            // 3 base gives 0.05 * 1.2 = 0.06; a level 1 base leaves it unchanged.
            if( baseRate < 1f)
            {
                baseRate = baseRate * ( 1 + CORRECT_VALUE_FOR_TWO_DOWN_GRADE * (m_baseUserRuneInfo.RefineLevel - 1 ) );
            }

            // Linear in the number of failures: 3 failures with FailFixRate 0.02 show " + 6 %".
            failedRate = m_failedRefineCount * refineInfo.FailFixRate;

            refineLevelSB.Append( m_baseUserRuneInfo.RefineLevel.ToString() );
        }

        sb1.Append( StringManager.Instance.GetData( 206 ) );
        sb1.Append( " : ");
        // "0.##" drops trailing zeros and keeps at most two decimals, so 0.06 shows as "6" and
        // 0.12345 as "12.35".
        sb1.Append( baseRate == 0 ? "--" : string.Format( "{0:0.##}", baseRate * 100 ));
        sb1.Append( " %");

        // With no failures sb2 stays empty, which clears the failure label.
        if( failedRate > 0 ) 
        {
            sb2.Append( " + ");
            sb2.Append( string.Format( "{0:0.##}", failedRate * 100 ));
            sb2.Append( " %");
        }

        int price = refineInfo.NeededGold;

        // The price is shown even before a base rune is chosen; 1500 formats as "1,500" with the
        // culture's group separator.
        priceSb.Append( string.Format( "{0:0,0}", price) );

        Image_BaseRuneIcon.gameObject.SetActive( m_baseUserRuneSeq > 0 );
        Image_BaseRuneIcon.SetRuneInfo(m_baseUserRuneInfo.ID, m_baseUserRuneInfo.Grade);
      
        Text_Price.gameObject.SetActive(true);
        Text_Price.Text = priceSb.ToString();

        bool enableButton = false;

        // Repeats updateUIs' checks (below the maximum level and a real base rune) because this
        // method also runs alone from SetBaseUserRuneInfo.
        if(  m_selectedUserRuneInfo.RefineLevel < DBManager.Instance.GetRuneInfoByID( m_selectedUserRuneInfo.ID).MaxRefineLevel &&  
                m_baseUserRuneInfo.ID > 0 ) 
        {
            enableButton = true;
        }
        Button_Improve.SetEnable( enableButton );

        GUIText_BaseRuneRefineLevel.SetVisible( refineLevelSB.ToString() != string.Empty );
        GUIText_RuneImprovePercent.SetVisible( true );
        GUIText_RuneFailedPercent.SetVisible( true );
        GUIText_BaseRuneRefineLevel.SetText( refineLevelSB.ToString());
        GUIText_RuneImprovePercent.SetText( sb1.ToString());
        GUIText_RuneFailedPercent.SetText( sb2.ToString());
    }

    /// <summary>
    /// Reacts only to the improve button, re-reading the same refine info that set the shown price.
    /// </summary>
    private void onSelectedButtons( BaseEvent _event )
    {
        GameObject target = _event.GetTarget();

        if( target == Button_Improve.gameObject ) 
        {
            RuneRefineInfo refineInfo = UserDataManager.Instance.GetRuneRefineInfo(m_selectedUserRuneInfo.Grade, m_selectedUserRuneInfo.RefineLevel);

            if( UserDataManager.Instance.GetGoldCount() >= refineInfo.NeededGold ) 
            {
                // Enough gold: the panel is hidden and the refine request is raised; otherwise a
                // "cancel" event is sent with the panel as its object.
                disableUIs();
                DispatchEvent(new RuneEvent( "rune improve", null));
            }

            else
            {
                DispatchEvent(new BaseEvent("cancel", gameObject));
            }
        }
    }


}
