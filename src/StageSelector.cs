/*
 * Drives one page of a stage list: five stage buttons with number and name labels, lock images,
 * three stars per stage, and previous/next paging controls. The caller fills each row through
 * SetTextByIndex and SetButtonEnableByIndex and the header through SetPaging. Start wires the
 * button listeners, which record the chosen row and re-dispatch the selection, or dispatch a
 * "prev" or "next" event for paging. The number shown in a row's label is what
 * GetSelectedStageNumber later parses back.
 */
using UnityEngine;

/// <summary>
/// BaseUIObjectで管理されるステージセレクターロジックの管理
/// </summary>
public class StageSelector : BaseUIObject
{
    public const int STAR_COUNT_PER_STAGE = 3;
    public const int ITEM_COUNT_PER_PAGE = 5;

    /// <summary>
    /// Buttons, lock images and labels are indexed by row; initialize walks the first
    /// ITEM_COUNT_PER_PAGE of them, so the button and lock arrays need at least that many entries.
    /// </summary>
    public BaseUIButton[] Button_StageList;

	public BaseUIButton Button_PagePrev;			///< ページング戻るボタン
	public BaseUIButton Button_PageNext;			///< ページングボタン
    public GameObject Image_PageIndicator;

    public GameObject[] Image_LockerList;
    /// <summary>
    /// Flat list holding STAR_COUNT_PER_STAGE stars per row, with row 0's stars first.
    /// </summary>
    public GameObject[] Image_StarList;

    public GUITextDelegator Text_StagePaging;
    public GUITextDelegator[] Text_StageNumberList;
    public GUITextDelegator[] Text_StageNameList;

    private int m_selectedIndex;

	public StageSelector() : base()
    {
    }

	public override void Awake()
    {
        base.Awake();
    }

	private void Start()
	{
        initialize();
    }
	
	private void Update()
	{
	}

    #region NAME : public override void SetEnable(bool _value)
    /// <summary>
    /// ここの コンポーネント の有効化
    /// </summary>
    /// <param name="_value">有効化設定</param>
    public override void SetEnable(bool _value)
    {
        foreach (var button in Button_StageList)
        {
            button.SetEnable(_value);
        }
		Button_PagePrev.SetEnable(_value);
        Button_PageNext.SetEnable(_value);
		
        Text_StagePaging.SetEnable(_value);
        foreach (var textDel in Text_StageNameList)
        {
            textDel.SetEnable(_value);
        }
        foreach (var textDel in Text_StageNumberList)
        {
            textDel.SetEnable(_value);
        }

        base.SetEnable(_value);
    }
    #endregion NAME : public override void SetEnable(bool _value)

    #region NAME : public override void SetVisible(bool _value)
    /// <summary>
    /// ここの コンポーネント の可視化
    /// </summary>
    /// <param name="_value">可視化設定</param>
    public override void SetVisible(bool _value)
    {
        foreach (var button in Button_StageList)
        {
            button.SetVisible(_value);
        }
        Button_PagePrev.SetVisible(_value);
        Button_PageNext.SetVisible(_value);

		Text_StagePaging.SetVisible(_value);

        foreach (var textDel in Text_StageNameList)
        {
            textDel.SetVisible(_value);
        }
        foreach (var textDel in Text_StageNumberList)
        {
            textDel.SetVisible(_value);
        }

        base.SetVisible(_value);
    }
    #endregion NAME : public override void SetVisible(bool _value)

    #region NAME : 
    /// <summary>
    /// 各ステージ部のテキスト設定
    /// </summary>
    public void SetTextByIndex(int _stageNumber, string _stageName, int _index)
    {
        // Rows at or beyond ITEM_COUNT_PER_PAGE are ignored instead of written.
        if (_index < ITEM_COUNT_PER_PAGE)
        {
            string stageNumberStr = string.Empty;

            // A number of 0 or less leaves the label empty, which GetSelectedStageNumber reads as
            // 0; stage 12 is shown as "12.".
            if (_stageNumber > 0)
            {
                stageNumberStr = _stageNumber.ToString() + ".";
            }

            Text_StageNumberList[_index].SetText(stageNumberStr);
            Text_StageNameList[_index].SetText(_stageName);
        }
    }
    #endregion NAME : public void SetTextByIndex(int _number, string _name, int _index)

    #region NAME : 
    /// <summary>
    /// ページング部の設定
    /// </summary>
    public void SetPaging(int _currPage, int _totalPage)
    {
        // A total of 0 or less hides the whole paging header instead of showing "0 / 0".
        if (_totalPage > 0)
        {
            Text_StagePaging.SetVisible(true);
            Button_PagePrev.SetVisible(true);
            Button_PageNext.SetVisible(true);
            Image_PageIndicator.SetActive(true);

            Text_StagePaging.SetText(_currPage.ToString() + " / " + _totalPage.ToString());

            // Both arrows are enabled first and then disabled at the ends: page 1 of 4 disables
            // prev, page 4 of 4 disables next, and page 1 of 1 disables both.
            Button_PageNext.SetEnable(true);
            Button_PagePrev.SetEnable(true);

            // 最初のページの場合
            if (_currPage == 1)
            {
                Button_PagePrev.SetEnable(false);
            }
            // 最後のページの場合
            if (_currPage == _totalPage)
            {
                Button_PageNext.SetEnable(false);
            }
        }
        else
        {
            Text_StagePaging.SetVisible(false);
            Button_PagePrev.SetVisible(false);
            Button_PageNext.SetVisible(false);
            Image_PageIndicator.SetActive(false);
        }
    }
    #endregion NAME : public void SetPaging(int _currPage, int _totalPage)

    public void SetButtonEnableByIndex(bool _isEnable, int _index, int _starCount=0)
    {
        if (_index < ITEM_COUNT_PER_PAGE)
        {
            Button_StageList[_index].SetEnable(_isEnable);
            // The lock image is the inverse of the button state, so a disabled row shows its
            // locker.
            Image_LockerList[_index].SetActive(!_isEnable);

            // 星の数だけ虹色星
            for (int j = 0; j < 3; j++)
            {
                // Row 2 uses stars 6, 7 and 8; with _starCount 2, stars 6 and 7 are lit and star 8
                // is hidden.
                int starIndex = STAR_COUNT_PER_STAGE * _index + j;

                bool isOn = false;

                if (j < _starCount)
                {
                    isOn = true;
                }

                Image_StarList[starIndex].SetActive(isOn);
            }
        }
    }

    public int GetSelectedIndex()
    {
        return m_selectedIndex;
    }

    public int GetSelectedStageNumber()
    {
        int stageNumber = 0;

        // Reads the label of the last selected row, so the result follows whatever SetTextByIndex
        // last wrote there.
        string text = Text_StageNumberList[m_selectedIndex].GetText();

        if (text != string.Empty)
        {
            if (text[text.Length - 1].ToString() == ".")
            {
                // Strips the trailing period and parses the rest, so "12." gives 12; an empty
                // label or one without the period yields 0.
                stageNumber = int.Parse(text.Remove(text.Length - 1, 1));
            }
        }

        return stageNumber;
    }

    #region NAME : +initialize() : void
    /// <summary>
    /// 初期化
    /// </summary>
    private void initialize()
    {
        m_selectedIndex = 0;

        for (int i = 0; i < ITEM_COUNT_PER_PAGE; i++)
        {
            Button_StageList[i].AddEventListener(BaseEvent.SELECTED, onSelectedStageButtons);

            Image_LockerList[i].SetActive(false);
        }

        Button_PageNext.AddEventListener(BaseEvent.SELECTED, onSelectedPageButtons);
        Button_PagePrev.AddEventListener(BaseEvent.SELECTED, onSelectedPageButtons);
    }
    #endregion NAME : +initialize() : void

    #region NAME : +onSelectedStageButtons(BaseEvent _event) : void
    /// <summary>
    /// Stage select button の 選択 に対応する
    /// </summary>
    /// <param name="_event">event 情報</param>
    private void onSelectedStageButtons(BaseEvent _event)
    {
        var target = _event.GetTarget();

        for (int i = 0; i < ITEM_COUNT_PER_PAGE; i++)
        {
            if (target == Button_StageList[i].gameObject)
            {
                // If the target matches no stage button, the previous index is kept, but the
                // SELECTED event is still forwarded with the same target.
                m_selectedIndex = i;
                break;
            }
        }

        DispatchEvent(new BaseEvent(BaseEvent.SELECTED, target));
    }
    #endregion NAME : +onSelectedStageButtons(BaseEvent _event) : void

	#region NAME : +onSelectedPageButtons(BaseEvent _event) : void
	/// <summary>
	/// Page button の 選択 に対応する
	/// </summary>
	/// <param name="_event">event 情報</param>
	private void onSelectedPageButtons(BaseEvent _event)
	{
		var target = _event.GetTarget();
		// Any page button other than Button_PageNext is reported as "prev"; the string itself is
		// the event type.
		var selectedPage = "prev";

		if (target == Button_PageNext.gameObject)
        {
			selectedPage = "next";
        }
        DispatchEvent(new BaseEvent(selectedPage, target));
	}
	#endregion NAME : +onSelectedPageButtons(BaseEvent _event) : void
}
