using System.Collections.Generic;
using UnityEngine;
using SelveLin;

/// <summary>
/// 무한 모드의 종료시점에 등장하는 패널입니다.
/// </summary>
public class InfinityFinishPanel : BasePanel
{
    /// <summary>
    /// 아이템 이미지 크기(px)
    /// </summary>
    private const float ITEM_SIZE = 25.0f;
    /// <summary>
    /// 패널이 양쪽 경계선에서 떨어질 거리
    /// </summary>
    private const float PANEL_POS_X = 170.0f;
    /// <summary>
    /// 클리어 도장의 x좌표
    /// </summary>
    private const float CLEAR_STAMP_POS_X = 150.0f;
    /// <summary>
    /// 하이스코어 달성 도장의 x좌표
    /// </summary>
    private const float HIGH_SCORE_STAMP_POS_X = 200.0f;
    /// <summary>
    /// 숫자가 변경되는 시간
    /// </summary>
    private const float TWEEN_TIME = 0.55f;
    /// <summary>
    /// 피버 모드 도장등의 효과의 크기
    /// </summary>
    private const float PUNCH_SCALE = 1.3f;
    /// <summary>
    /// 푸치 효과의 시간
    /// </summary>
    private const float PUNCH_TIME = 0.4f;

    #region Variables
    /// <summary>
    /// 전체 표출 패널
    /// <para>Left/Right 구분</para>
    /// </summary>
    public GameObject Panel_Window;
    /// <summary>
    /// 획득한 보상 아이템 리스트 (Gold 획득 아이템)
    /// </summary>
    public GameObject Image_IconList_ForGold;
    /// <summary>
    /// 획득한 보상 아이템 리스트 (Exp 획득 아이템)
    /// </summary>
    public GameObject Image_IconList_ForExp;
    /// <summary>
    /// 최고 점수 달성 도장 이미지
    /// </summary>
    public SimpleSprite Image_Stamp_HighScore;
    /// <summary>
    /// 점수 텍스트
    /// </summary>
    public SpriteText Text_Score;

    /// <summary>
    /// 획득한 골드 배율 텍스트
    /// </summary>
    public SpriteText Text_GoldScale;
    /// <summary>
    /// 획득한 경험치 배율 텍스트
    /// </summary>
    public SpriteText Text_ExpScale;
    /// <summary>
    /// 획득한 골드 표시 텍스트
    /// </summary>
    public SpriteText Text_Gold;
    /// <summary>
    /// 획득한 경험치 표시 텍스트
    /// </summary>
    public SpriteText Text_Exp;
    /// <summary>
    /// 표시 텍스트
    /// </summary>
    public GUITextDelegator GUIText_Desc;
    /// <summary>
    /// 공유 버튼
    /// </summary>
    public BaseUIButton Button_Share;
    /// <summary>
    /// 메세지 팝업
    /// </summary>
    public MessagePopupPanel Panel_MessagePopup;

    // 갱신을 완료 했는가?
    private bool m_isCompleteUpload;
    // 작성자의 우정포인트를 지급은 했는가?
    private bool m_isPaidFP;
    /// <summary>
    /// 플레이어가 내려오는 방향을 우정포인트 이벤트 자리로 가게 하기 위해
    /// <para>true : 도달한 지점이 우측 이벤트 포인트</para>
    /// <para>false : 도달한 지점이 좌측 이벤트 포인트</para>
    /// </summary>
    private bool m_isRight;

    /// <summary>
    /// true인 경우 최고점수 갱신으로 인한 연출을 해야 함.
    /// </summary>
    private bool m_isHighScore;
    /// <summary>
    /// 보너스 점수
    /// </summary>
    private int m_bonusScore;

    /// <summary>
    /// 골드 획득한 아이템 ID 리스트
    /// </summary>
    private Dictionary<int, RuneGrade> m_itemIDListForGold;
    /// <summary>
    /// 경험치 획득한 아이템 ID 리스트
    /// </summary>
    private Dictionary<int, RuneGrade> m_itemIDListForExp;

    #endregion

    /// <summary>
    /// Keeps the caller's dictionaries by reference, not a copy. representationFinish iterates both
    /// without a null check, so both must be set before the panel finishes bringing in.
    /// </summary>
    public void SetItemIDList(Dictionary<int, RuneGrade> _idListForGold, Dictionary<int, RuneGrade> _idListForExp)
    {
        m_itemIDListForGold = _idListForGold;
        m_itemIDListForExp = _idListForExp;
    }

    public void SetEndType(EndType _endType, bool _isHighScore)
    {
        // endString is built but never displayed here. Only the high score flag from this call
        // affects what the panel shows.
        string endString = "Failed !!!";
        switch (_endType)
        {
            case EndType.Success:
                endString = "Success !!!";
                break;
            case EndType.TimeUp:
                endString += " Time's Up...";
                break;
            case EndType.Fall:
                endString += " Fall Down...";
                break;
            case EndType.Die:
                endString += " Die...";
                break;
        }

        m_isHighScore = _isHighScore;
    }

    /// <summary>
    /// 왼쪽은 false, 오른쪽은 true
    /// </summary>
    /// <param name="_isRight"></param>
    public void SetDirection(bool _isRight)
    {
        m_isRight = _isRight;
    }

    protected override void initialize()
    {
        base.initialize();

        // 모든 UI를 무력화 함
        this.disableUIs();

        m_isRight = false;
    }

    protected override void bringInStart()
    {
        // 우정포인트 이벤트 방향에 따라 패널 좌표값이 바뀜
        Vector3 localPos = Panel_Window.transform.localPosition;
        // This starting value is always overwritten below. The window sits at +170 when m_isRight
        // is true and at -170 otherwise.
        float posX = Screen.width / 2;
        if (m_isRight == true)
        {
            posX = PANEL_POS_X;
        }
        else
        {
            posX = -PANEL_POS_X;
        }
        localPos.x = posX;
        Panel_Window.transform.localPosition = localPos;

        // 중국어 버전에서는 배치
        if (PreferenceManager.Instance.AppLanguage == Language.Chinese)
        {
            // For Chinese the close button is centred at x = 0 and the share button is hidden.
            Vector3 uiPos = Button_Close.transform.localPosition;
            uiPos.x = 0.0f;

            Button_Close.transform.localPosition = uiPos;
            Button_Share.SetVisible(false);
        }

        // Resets the bonus line to "… : 0" for each showing. The real bonus is read in
        // bringInEnded.
        this.m_bonusScore = 0;
        GUIText_Desc.SetText(StringManager.Instance.GetData(186) + " : " + this.m_bonusScore.ToString());

        // 업로드 완료 처리
        m_isCompleteUpload = false;
        // 친구 포인트 지급 처리
        m_isPaidFP = false;

        // 모든 UI를 무력화 함
        this.disableUIs();

        base.bringInStart();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        // 약간 늦게 등장시킴
        GUIText_Desc.SetVisible(true);

        Text_GoldScale.Text = string.Empty;
        Text_ExpScale.Text = string.Empty;
        Text_Gold.Text = string.Empty;
        Text_Exp.Text = string.Empty;
        Text_Score.Text = "0";

        // 보너스 점수 셋팅
        m_bonusScore = GameManager.Instance.GetBonusScore();
        
        // 이벤트 등록
        Button_Share.AddEventListener("selected", new EventListener(onSelectedEveryplayButton));

        // UI가 중복으로 제작되지 않도록 무력화
        Button_Close.SetEnable(false);
        // Both buttons stay disabled until the whole count-up chain ends in enableUIs.
        Button_Share.SetEnable(false);

        // UI가 표출됨과 동시에 시작해야할 연출을 시작함
        representationFinish();
    }

    protected override void dismissStart()
    {
        // 이벤트 제거
        Button_Share.RemoveEventListener("selected", new EventListener(onSelectedEveryplayButton));

        this.disableUIs();

        base.dismissStart();
    }


    protected override void onTapCloseButton(BaseEvent _event)
    {
        // 랭커의 점수가 있고, 기존 랭커의 점수보다 점수가 높은 유저가 공유하지 않고 나가려고 할 때
        if (GameDataManager.Instance.FriendUpperScore >= 0.0f && GameManager.Instance.GetBaseScore() + GameManager.Instance.GetBonusScore() > GameDataManager.Instance.FriendUpperScore &&
            Button_Share.IsEnable() == true)
        {
            // UI 활성화 차단
            this.disableUIs();
            GUIText_Desc.SetVisible(false);

            // 팝업 등록 및 표출
            Panel_MessagePopup.SetMessage(StringManager.Instance.GetData(167), string.Empty, false, false);
            // Both popup results go to one handler, which removes both listeners before acting.
            Panel_MessagePopup.AddEventListener("confirm", new EventListener(onEventMessagePopup));
            Panel_MessagePopup.AddEventListener("cancel", new EventListener(onEventMessagePopup));
            Panel_MessagePopup.BringIn();
        }
        else
        {
            base.onTapCloseButton(_event);
        }
    }

    /// <summary>
    /// 모든 UI를 비활성화함
    /// </summary>
    private void disableUIs()
    {
        // Stops running tweens so their callbacks cannot overwrite text or re-enable UI after the
        // panel is disabled.
        iTween.Stop(Text_Score.gameObject);
        iTween.Stop(Text_Gold.gameObject);
        iTween.Stop(Text_Exp.gameObject);
        iTween.Stop(Image_Stamp_HighScore.gameObject);
        Image_Stamp_HighScore.gameObject.SetActive(false);
        Button_Close.SetEnable(false);
        Button_Share.SetEnable(false);

        GUIText_Desc.SetVisible(false);
    }

    /// <summary>
    /// 모든 UI를 활성화함
    /// </summary>
    private void enableUIs()
    {
        Button_Close.SetEnable(true);

        // 중국어 버전에서는 배치
        if (PreferenceManager.Instance.AppLanguage == Language.Chinese)
        {
            Button_Share.SetVisible(false);
        }
        else
        {
            // Outside Chinese, share is kept disabled here and only the bonus text is shown again.
            Button_Share.SetEnable(false);
            GUIText_Desc.SetVisible(true);
        }

        // 최고 점수를 달성했다면
        if (m_isHighScore == true)
        {
            Image_Stamp_HighScore.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 아이템 ID리스트에 따라 이미지를 부착합니다.
    /// </summary>
    /// <param name="_itemID"></param>
    /// <param name="_index"></param>
    /// <param name="_parent"></param>
    private void appliedIconByList(int _itemID, int _index, Transform _parent, RuneGrade _grade)
    {
        // 아이템의 종류에 따라 적용하는 프리팹명을 다르게함
        string prefabName = string.Empty;
        ItemCategory itemCategory = ItemUtility.GetItemCategoryByItemID(_itemID);
        // Any other category leaves prefabName empty. Resources.Load then finds nothing, and the
        // cast below gives null.
        switch (itemCategory)
        {
            case ItemCategory.Item:
                prefabName = "Prefabs/Prefab_Icon_Item";
                break;
            case ItemCategory.Cloth:
                prefabName = "Prefabs/Prefab_Icon_Cloth";
                break;
            case ItemCategory.Rune:
                prefabName = "Prefabs/Prefab_Icon_Rune";
                break;
        }

        // 지정된 프리팹을 인스턴스화 하여 크기 및 좌표를 조정함
        GameObject itemIcon = Instantiate(Resources.Load(prefabName)) as GameObject;
        BaseItemImage iconUtility = itemIcon.GetComponent<BaseItemImage>();

        if (itemCategory == ItemCategory.Rune)
        {
            // 룬의 경우 RuneGrade를 생성자를 받아옴
            (iconUtility as RuneImage).SetRuneInfo(_itemID, _grade);

            // 룬 배경 이미지가 있어서 약간 작게 구현함
            iconUtility.SetSize(20f, 20f);
        }
        else
        {
            iconUtility.SetItemID(_itemID);
            iconUtility.SetSize(ITEM_SIZE, ITEM_SIZE);
        }

        iconUtility.transform.parent = _parent;
        // Icons are spaced 25 * 1.25 = 31.25 px apart, so index 2 sits at x = 62.5. Runes use the
        // same spacing even though they are drawn at 20 px.
        iconUtility.transform.localPosition = new Vector3((ITEM_SIZE + (ITEM_SIZE * 0.25f)) * _index, 0.0f, -0.5f);
    }

    /// <summary>
    /// 최초 획득한 정보를 표출함
    /// </summary>
    private void representationFinish()
    {
        // 획득한 골드 아이템 리스트 표출
        int index = 0;
        // Icons are added under the list without clearing it first, so showing the panel again
        // adds new icons beside the old ones.
        foreach (KeyValuePair<int, RuneGrade> member in m_itemIDListForGold)
        {
            appliedIconByList(member.Key, index, Image_IconList_ForGold.transform, member.Value);
            ++index;
        }

        // 획득한 경험치 아이템 리스트 표출
        index = 0;
        foreach (KeyValuePair<int, RuneGrade> member in m_itemIDListForExp)
        {
            appliedIconByList(member.Key, index, Image_IconList_ForExp.transform, member.Value);
            ++index;
        }

        // Tweens a 0 to 1 fraction instead of the score itself. The callbacks multiply the
        // fraction by the base score, so a score of 1000 at 0.5 shows "500".
        iTween.ValueTo(Text_Score.gameObject,
            iTween.Hash("from", 0, "to", 1f, "time", 1.5f,
            "onupdatetarget", gameObject, "onupdate", "onUpdateBaseScore",
            "oncompletetarget", gameObject, "oncomplete", "onCompleteBaseScore"));
    }

    /// <summary>
    /// 골드와 경험치를 등장시키는 연출
    /// </summary>
    private void representationGoldAndExp()
    {
        float goldTime = 1.0f;
        float expTime = 1.0f;

        SoundManager.Instance.PlayEffect("30118");
        iTween.ValueTo(Text_Gold.gameObject,
            iTween.Hash("from", 0, "to", GameManager.Instance.GetTotalCoinCount(), "time", goldTime,
            "onupdatetarget", gameObject, "onupdate", "onUpdateGold",
            "oncompletetarget", gameObject, "oncomplete", "onCompleteGold"));

        iTween.ValueTo(Text_Exp.gameObject,
            iTween.Hash("from", 0, "to", GameManager.Instance.GetExperience(), "time", expTime,
            "onupdatetarget", gameObject, "onupdate", "onUpdateExp",
            "oncompletetarget", gameObject, "oncomplete", "onCompleteExp"));
    }

    #region Event Methods
    /// <summary>
    /// 최종 점수 연출
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateTotalScore(float _value)
    {
        // 모든 연출이 끝난 후, 최종 점수를 계산함
        int bonusScore = 0;
        // With no bonus, the bonus text stays at its reset value and only the base score is shown.
        if (m_bonusScore > 0)
        {
            // Example: a bonus of 300 at _value 0.5 shows 150, and the total shown is base + 150.
            bonusScore = Mathf.FloorToInt(_value * this.m_bonusScore);
            string bonusText = bonusScore > 0 ? string.Format("{0:0,0}", bonusScore) : "0";
            GUIText_Desc.SetText(StringManager.Instance.GetData(186) + " : " + bonusText);
        }

        int totalScore = GameManager.Instance.GetBaseScore() + bonusScore;
        // "{0:0,0}" pads single digits to two, so 5 would read "05". Zero and negative totals are
        // shown as plain "0".
        Text_Score.Text = totalScore > 0 ? string.Format("{0:0,0}", totalScore) : "0";

    }

    /// <summary>
    /// 기본 점수 연출
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateBaseScore(float _value)
    {
        int baseScore = Mathf.FloorToInt((float)GameManager.Instance.GetBaseScore() * _value);

        Text_Score.Text = baseScore > 0 ? string.Format("{0:0,0}", baseScore) : "0";
    }

    private void onCompleteBaseScore()
    {
        // Writes the exact score, since the tween's last update may fall short of 1 after
        // flooring.
        int baseScore = GameManager.Instance.GetBaseScore();

        Text_Score.Text = baseScore > 0 ? string.Format("{0:0,0}", baseScore) : "0";

        int totalScore = baseScore + GameManager.Instance.GetBonusScore();
        GameGUIManager.Instance.Time_Counter.SetScore(totalScore, GameDataManager.Instance.GetNextRankScore(totalScore));
        
        
        SoundManager.Instance.PlayEffect("30117");
        // The total-score tween waits 0.5 s. Meanwhile the gold and exp tweens, started just
        // below, run at the same time.
        iTween.ValueTo(Text_Score.gameObject,
            iTween.Hash("from", 0, "to", 1f, "time", 1f, "delay", 0.5f,
            "onupdatetarget", gameObject, "onupdate", "onUpdateTotalScore",
            "oncompletetarget", gameObject, "oncomplete", "onCompleteTotalScore"));

        // 점수 연출 종료 후, 나머지 연출을 시작함
        representationGoldAndExp();
        
    }

    /// <summary>
    /// 보너스 점수까지 완전히 종료 될 때의 이벤트
    /// </summary>
    private void onCompleteTotalScore()
    {
        // 최종 점수를 재정의해서 표출함
        Text_Score.Text = GameManager.Instance.GetBaseScore() + GameManager.Instance.GetBonusScore() > 0 ? string.Format("{0:0,0}", GameManager.Instance.GetBaseScore() + GameManager.Instance.GetBonusScore()) : "0";
        // Writes the exact final bonus, for the same flooring reason as the score.
        string bonusText = m_bonusScore > 0 ? string.Format("{0:0,0}", m_bonusScore) : "0";
        GUIText_Desc.SetText(StringManager.Instance.GetData(186) + " : " + bonusText);

        // 최고 점수 갱신인 경우
        if (m_isHighScore == true)
        {
            Vector3 localPos = Image_Stamp_HighScore.transform.localPosition;
            localPos.x = HIGH_SCORE_STAMP_POS_X;
            if (m_isRight)
            {
                // The stamp goes to the side opposite the window: window at +170 puts the stamp at
                // -200, window at -170 puts it at +200.
                localPos.x *= -1.0f;
            }
            Image_Stamp_HighScore.transform.localPosition = localPos;

            Image_Stamp_HighScore.gameObject.SetActive(true);
            // Starting state for the stamp: faint (alpha 0.2) and enlarged (1.7).
            // onUpdateHighScore animates from these values.
            Image_Stamp_HighScore.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.2f));
            Image_Stamp_HighScore.transform.localScale = new Vector3(1.7f, 1.7f, 1f);

            iTween.ValueTo(Image_Stamp_HighScore.gameObject,
                iTween.Hash("from", 0, "to", 1, "time", 0.75f,
                "easetype", iTween.EaseType.easeInCubic,
                "onupdatetarget", gameObject, "onupdate", "onUpdateHighScore",
                "oncompletetarget", gameObject, "oncomplete", "onCompleteHighScore"));
        }
        else
        {
            enableUIs();
        }
    }

    private void onUpdateGold(float _value)
    {
        int gold = Mathf.FloorToInt(_value);
        // Values up to 99 skip "{0:0,0}", which would print 5 as "05". Larger values get thousands
        // separators.
        Text_Gold.Text = gold <= 0 ? "0" : gold <= 99 ? gold.ToString() : string.Format("{0:0,0}", gold);
    }

    private void onCompleteGold()
    {
        int gold = GameManager.Instance.GetTotalCoinCount();
        Text_Gold.Text = gold <= 0 ? "0" : gold <= 99 ? gold.ToString() : string.Format("{0:0,0}", gold);
    }

    private void onUpdateExp(float _value)
    {
        int exp = Mathf.FloorToInt(_value);
        Text_Exp.Text = exp <= 0 ? "0" : exp <= 99 ? exp.ToString() : string.Format("{0:0,0}", exp);
    }

    private void onCompleteExp()
    {
        int exp = GameManager.Instance.GetExperience();
        Text_Exp.Text = exp <= 0 ? "0" : exp <= 99 ? exp.ToString() : string.Format("{0:0,0}", exp);
    }

    private void onUpdateHighScore(float _value)
    {
        Color col = Image_Stamp_HighScore.Color;
        // At _value 0.5, alpha is 0.6 and scale is 1.35. At 1 the stamp is fully opaque at normal
        // size.
        col.a = 0.2f + (0.8f * _value);
        Image_Stamp_HighScore.SetColor(col);

        Vector3 scale = Image_Stamp_HighScore.transform.localScale;
        scale.x = 1.7f - (0.7f * _value);
        scale.y = 1.7f - (0.7f * _value);
        Image_Stamp_HighScore.transform.localScale = scale;
    }

    private void onCompleteHighScore()
    {
        Color col = Image_Stamp_HighScore.Color;
        col.a = 1.0f;
        Image_Stamp_HighScore.SetColor(col);

        Vector3 scale = Image_Stamp_HighScore.transform.localScale;
        scale.x = 1.0f;
        scale.y = 1.0f;
        Image_Stamp_HighScore.transform.localScale = scale;

        // 하이 스코어 달성 시 카메라 흔들림 처리
        iTween.ShakePosition(Camera.allCameras[2].gameObject,
                new Vector3(10.0f, 0.0f, 0.0f), 0.75f);

        // In the high-score path, the UI is enabled only after the stamp lands.
        enableUIs();
    }

    private void onSelectedEveryplayButton(BaseEvent _event)
    {
    }

    private void onStartUpload(int _videoID)
    {
        // Sets the flag only once. onCloseEveryplay reads it to decide whether to pay the point.
        if (m_isCompleteUpload == false)
        {
            m_isCompleteUpload = true;
        }
    }

    private void onCloseEveryplay()
    {
        // 작성자은 친구 포인트 지급은 했는가?
        if (m_isCompleteUpload == true && m_isPaidFP == false)
        {
            // 친구의 우정 포인트를 1 증가시킴(네트워크가 정상이라면)
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // 에러코드 이벤트 추가
                WebManager.Instance.AddEventListener("network error", new EventListener(onErrorNetwork));
                WebManager.Instance.AddEventListener("complete", new EventListener(onCompleteTransferPaidFP));
                WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetFriendlyPoint(UserDataManager.Instance.GetAccountSeq(),
                    UserDataManager.Instance.GetCertificationKey(), 1), false, false);
            }
            else
            {
                GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
        else
        {
            enableUIs();
            Button_Share.SetEnable(false);
        }
    }

    void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", new EventListener(onErrorNetwork));
        // Removes every WebManager listener, including the "complete" handler registered alongside
        // this one.
        WebManager.Instance.RemoveAllEventListener();

        GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }

    private void onCompleteTransferPaidFP(BaseEvent _event)
    {
        // 에러코드 이벤트 수거
        WebManager.Instance.RemoveEventListener("network error", new EventListener(onErrorNetwork));
        WebManager.Instance.RemoveEventListener("complete", new EventListener(onCompleteTransferPaidFP));

        int result = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetFriendlyPoint", 0);
        Debug.Log("Finish everyPlay : " + result);

        // 지급 완료 처리
        m_isPaidFP = true;

        enableUIs();
        Button_Share.SetEnable(false);

        // 보낼 친구가 없거나, 서버 권한 획득 실패인 경우
        if (WebManager.Instance.GetHashtableResultData() != null && result != 0)
        {
            // 서버 권한 획득 실패인 경우 팝업 창으로 알림
            if (result == (int)WebErrorCode.MESSAGE)
            {
                string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetFriendlyPoint", 0);
                GameGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
            }
        }
        else
        {
            TapjoyDelegator.TrackEvent("화폐", 
                "우정포인트", 
                "에브리플레이", 
                "무한모드", 
                "우정 포인트 획득 수량", 10, 
                null, 0, 
                null, 0);
        }
    }

    private void onCompleteTransferAchienement(bool _isSuccess)
    {
        Debug.Log("***** Achievement Transfer " + _isSuccess);
    }

    private void onEventMessagePopup(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener("confirm", new EventListener(onEventMessagePopup));
        Panel_MessagePopup.RemoveEventListener("cancel", new EventListener(onEventMessagePopup));
        Panel_MessagePopup.Dismiss();

        switch (_event.GetEventType())
        {
            case "confirm":
                onSelectedEveryplayButton(null);
                break;
            case "cancel":
                Button_Share.SetEnable(false);
                // Cancel closes the panel. Confirm calls the share handler, which does nothing
                // here.
                Dismiss();
                break;
        }
    }
    #endregion
}
