/*
 * Fills one page of poster radio buttons with a representative stage each for a zone and turns
 * poster selections into an event that carries an index. SetZoneInfo queries DBManager for each
 * poster slot, and SetEnable attaches or detaches the selection handler. That handler maps the
 * clicked poster's GameObject back to its array position before dispatching.
 */
using UnityEngine;

/// <summary>
/// Stage Selection の一ページ分のポスターの管理
/// </summary>
public class StagePage : DispatcherObject
{

    public PosterRadioButton[] Button_PosterList;   ///< ポスターファレンス

    private int m_zoneNumber;        ///< Zone Number 

	public StagePage()
	{
	}
	
	public override void Awake()
	{
        base.Awake();
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}

    /// <summary>
    /// ここの コンポーネント の有効化
    /// </summary>
    /// <param name="_value">有効化設定</param>
    public void SetEnable(bool _value)
    {
        foreach (PosterRadioButton button in Button_PosterList)
        {
            button.SetEnable(_value);
            button.SetVisibleName(_value);

            if (_value)
            {
                button.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
            }
            else
            {
                button.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
            }
        }
    }

    /// <summary>
    /// Zone の情報 設定
    /// </summary>
    /// <param name="_zoneInfo">Zone情報</param>
    /// <param name="_selectedStageNumber">選択済みステージ番号</param>
    public void SetZoneInfo(SelveLin.ZoneInfo _zoneInfo, int _selectedStageNumber = -1)
    {
        m_zoneNumber = _zoneInfo.ID;

        for (int i = 0; i < Button_PosterList.Length; i++)
        {
            // Slot i holds stage number i + 1 of the zone, so array position 0 maps to stage 1.
            var stageInfoList = DBManager.Instance.GetStageInfoList(m_zoneNumber, i+1);

            // 各ステージのIDで最小値のものを 代表のステージとして設定
            int minID = 0;
            foreach(var info in stageInfoList)
            {
                // A minID of 0 means none chosen yet, so the first entry is always taken; IDs 12,
                // 7 and 9 yield 7. An empty list leaves 0, the lookup below is skipped and the
                // poster keeps the stage it showed before.
                if (info.ID < minID || minID == 0)
                {
                    minID = info.ID;
                }
            }
            stageInfoList = null;
            

            // 代表ステージの設定
            if (minID > 0)
            {
                SelveLin.StageInfo stageInfo = DBManager.Instance.GetStageInfoByID(minID);
                Button_PosterList[i].SetStageInfo(stageInfo);
            }

            // 選択済みButtonの設定
            bool selectValue = false;

            // The default -1 selects no poster; otherwise only the slot whose i + 1 equals the
            // number is selected, and every other slot is cleared.
            if (_selectedStageNumber > 0)
            {
                if (i+1 == _selectedStageNumber)
                {
                    selectValue = true;
                }
            }

            Button_PosterList[i].SetValue(selectValue);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void initialize()
    {
        foreach (PosterRadioButton button in Button_PosterList)
        {
            button.SetValue(false);
        }
    }

    private void onSelectedButtons(BaseEvent _event)
    {
        GameObject target = _event.GetTarget();

        for (int i = 0; i < Button_PosterList.Length; i++)
        {
            if (Button_PosterList[i].gameObject == target)
            {
                // The index sent is the 0-based array position; a target that matches no poster
                // dispatches nothing.
                DispatchEvent(new SelectionEvent(BaseEvent.SELECTED, i, target));

                break;
            }
        }
    }
}
