/*
 * Runs the stage-clear reward flow. When the panel finishes appearing, it asks the web server for
 * the stage reward and waits for the loading panel to close. It then lays out one treasure chest
 * per returned reward and lets the player open them one by one or all at once. Opening a chest
 * grants its reward immediately, and the buttons are re-evaluated when the chest reports
 * completion; Close is re-enabled once every reward has been opened or the request fails. Zone 1
 * stage 1 runs as a tutorial, with only the first chest enabled, All Open held back and tutorial
 * events dispatched at the chest buttons. A separate path requests friendly points after an
 * upload, guarded to run at most once per appearance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using OmnibusLibrary;
using SelveLin;

/// <summary>
/// Panel_Compensation - class.
/// 
/// 스테이지 클리어시 보여지는 Panel
/// </summary>
public class CompensationPanel : BasePanel
{
    #region Member Variables

    #region UIs

    public BaseUIButton Button_Share;
    public BaseUIButton Button_AllOpen;
    /// <summary>
    /// Paired by index with TreasureChestList; both arrays are walked together during layout, so
    /// they need the same length.
    /// </summary>
    public BaseUIButton[] Button_TreasureList;

    public TreasureChest[] TreasureChestList;

    /// <summary>
    /// Replaced in initialize by the scene object named "Panel_DataLoading".
    /// </summary>
    public DataLoadingPanel Panel_DataLoading;

    #endregion

    #region Member

    /// <summary>
    /// Set by onStartUpload and cleared on every appearance; together with m_isPaidFP it decides
    /// whether onCloseEveryplay sends the friendly-point request.
    /// </summary>
    private bool m_isCompleteUpload;
    private bool m_isPaidFP;

    /// <summary>
    /// Holds the indices of chests already opened. An index is added when opening starts, not when
    /// the animation ends, and updateUIs compares this count with the reward count to detect that
    /// all chests are open.
    /// </summary>
    private List<int> m_openedIndexList;

    /// <summary>
    /// Built from the server reply in onCloseDataLoadingPanel; its count decides how many chests
    /// are shown and how they are laid out.
    /// </summary>
    private List<RewardInfo> m_rewardInfoList;

    #endregion

    #endregion



    #region Functions

    /// <summary>
    /// Initialize.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();

        m_openedIndexList = new List<int>();

        // The scene must contain an object with this exact name carrying a DataLoadingPanel,
        // otherwise this line throws.
        Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();

        disableUIs();
    }

    /// <summary>
    /// 등장 시작시.
    /// </summary>
    protected override void bringInStart()
    {
        // Disabled before base.bringInStart so nothing is clickable while the panel animates in.
        disableUIs();

        m_isCompleteUpload = false;
        m_isPaidFP = false;

        // Share is hidden entirely for Chinese; updateUIs repeats this because it changes Share's
        // enabled state.
        if ( PreferenceManager.Instance.AppLanguage == Language.Chinese )
        {
            Button_Share.SetVisible( false );
        }

        base.bringInStart();
    }

    /// <summary>
    /// 등장 완료시.
    /// </summary>
    protected override void bringInEnded()
    {
        base.bringInEnded();

        Button_Share.AddEventListener("selected", onSelectedShared);

        // When offline, no request is sent and Close stays disabled; only the discard-network
        // popup opens.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Panel_DataLoading.BringIn();
            // Close stays disabled until the reward request fails or every chest is opened.
            Button_Close.SetEnable(false);

			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompleteRewardResult);

			// Both WebManager listeners are added before the send, so they are in place when the
			// reply is dispatched; each handler removes the ones it no longer needs.
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetStageReward(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), GameDataManager.Instance.StageNumber, GameDataManager.Instance.ZoneNumber, GameManager.Instance.GetGettingItemCount(), UserDataManager.Instance.GetPlaySeq()), false, false);
        }
        else
        {
            GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }
    }


    /// <summary>
    /// 사라짐이 시작됐을 때.
    /// </summary>
    protected override void dismissStart()
    {
        Button_Share.RemoveEventListener("selected", onSelectedShared);

        disableUIs();

        base.dismissStart();
    }

    #endregion

    #region MemberFunctions

    /// <summary>
    /// UI 비활성화 처리 함수.
    /// </summary>
    private void disableUIs()
    {
        Button_AllOpen.SetEnable(false);
        Button_Share.SetEnable(false);

        foreach (BaseUIButton button in Button_TreasureList)
        {
            button.SetEnable(false);
        }

        foreach (TreasureChest treasure in TreasureChestList)
        {
            treasure.DisableUIs();
        }
    }

    /// <summary>
    /// UI 활성화/비활성화 갱신 처리 함수.
    /// </summary>
    private void updateUIs()
    {
        for (int ix = 0; ix < TreasureChestList.Length; ix++)
        {
            Button_TreasureList[ix].SetEnable(false);

            // A chest button is enabled only if it has a reward and has not been opened; buttons
            // past the reward count stay disabled.
            if (ix < m_rewardInfoList.Count && m_openedIndexList.IndexOf(ix) == -1)
            {
                Button_TreasureList[ix].SetEnable(true);
            }
        }

		// This becomes true once every reward has been opened or has started opening, which ends
		// the flow: All Open is turned off and Close is re-enabled.
		if (m_openedIndexList.Count == m_rewardInfoList.Count)
		{
			bool enableAppName = false;
			Button_AllOpen.SetEnable(false);

			if (enableAppName)
			{
				if ((GameDataManager.Instance.ZoneNumber == 1) || (PreferenceManager.Instance.AppLanguage == Language.Chinese))
					enableAppName = false;
			}

            // enableAppName is false at this point, so Share is left disabled.
            Button_Share.SetEnable(enableAppName);
            Button_Close.SetEnable(true);
		}

        if ( PreferenceManager.Instance.AppLanguage == Language.Chinese )
        {
            Button_Share.SetVisible( false );
        }
    }


    /// <summary>
    /// 보물 상자를 열었을 때.
    /// </summary>
    /// <param name="index">The index.</param>
    private void openTreasureChest(int index)
    {
        // Recorded first so that All Open and updateUIs already treat this index as opened while
        // the chest animates.
        m_openedIndexList.Add(index);

        SoundManager.Instance.PlayEffect("30150");

        RewardInfo rewardInfo = m_rewardInfoList[index];

        // The reward is granted here, at click time, not when the chest animation completes.
        ItemUtility.ProcessGettingReward(rewardInfo, RewardGettingType.RandomBox, string.Empty);

        // All Open stays off until this chest reports completion.
        Button_AllOpen.SetEnable(false);

        TreasureChestList[index].gameObject.SetActive(true);
        // A one-shot listener: onCompleteOpenedTreasureChests removes it again from the event
        // target.
        TreasureChestList[index].AddEventListener("complete", onCompleteOpenedTreasureChests);
        TreasureChestList[index].Open();
    }


    /// <summary>
    /// invoke when TreasureChests are opened.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onCompleteOpenedTreasureChests(BaseEvent _event)
    {
        DispatcherObject obj = _event.GetTarget().GetComponent<DispatcherObject>();

        if (obj != null)
        {
            obj.RemoveEventListener("complete", onCompleteOpenedTreasureChests);
        }

		// Outside the tutorial stage, All Open is re-enabled, and updateUIs runs afterward to turn
		// it off again once all indices are recorded. For example, after All Open is pressed on
		// three chests, every index is recorded before any chest completes, so each completion
		// ends with All Open disabled.
		if ((GameDataManager.Instance.ZoneNumber != 1) || (GameDataManager.Instance.StageNumber != 1))
			Button_AllOpen.SetEnable(true);

        updateUIs();
    }


    /// <summary>
    /// invoke when result received about reward.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onCompleteRewardResult(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("complete", onCompleteRewardResult);

        // Codes 0, -1 and -10 count as success; a null result or any other code takes the failure
        // branch.
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetStageReward");

        if (WebManager.Instance.GetHashtableResultData() == null || 
			(errorCode != 0 && errorCode != -1 && errorCode != -10))
        {
            WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);

            // A message is shown only for -50; other failures show nothing. The loading panel is
            // closed and Close is enabled.
            if (errorCode == (int)WebErrorCode.MESSAGE)
            {
                string msg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetStageReward");
                GameGUIManager.Instance.PopupPanelManager.OpenWarningPanel(msg);
            }

            Panel_DataLoading.Dismiss();
            Button_Close.SetEnable(true);
        }
        else
        {
            // On success, the reward list is read only after the loading panel reports that it has
            // closed, in onCloseDataLoadingPanel.
            Panel_DataLoading.AddEventListener("close", onCloseDataLoadingPanel);
            Panel_DataLoading.Dismiss();
        }
    }

    /// <summary>
    /// invoke when DataLoadingPanel is closed.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onCloseDataLoadingPanel(BaseEvent _event)
    {
        // The network-error listener stays registered until this point and is removed now that the
        // reply has been handled.
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        Panel_DataLoading.RemoveEventListener("close", onCloseDataLoadingPanel);

        m_rewardInfoList = WebResultFactory.CreateStageRewardList(WebManager.Instance.GetHashtableResultData());

        Button_AllOpen.AddEventListener("selected", onSelectedAllOpen);

		// Close and Share stay disabled until every chest is opened.
		Button_Close.SetEnable(false);
		Button_Share.SetEnable(false);

		if ((GameDataManager.Instance.ZoneNumber != 1) || (GameDataManager.Instance.StageNumber != 1) )
			Button_AllOpen.SetEnable(true);

        for (int ix = 0; ix < TreasureChestList.Length; ix++)
        {
            Vector3 oriPos = TreasureChestList[ix].transform.localPosition;

            // With fewer than three rewards, the chests form one centred row at y -10, spaced 210
            // apart. Two rewards put chests at x -105 and 105, and one reward puts its chest at 0.
            if (m_rewardInfoList.Count < 3)
            {
                oriPos.x = -105 * (m_rewardInfoList.Count - 1) + 210 * ix;
                oriPos.y = -10;
            }
            else
            {
                // With three or more rewards, the chests are spaced 130 apart and centred,
                // zig-zagging by index: even ix sits at y 40 and odd ix at y -40. Three rewards
                // give x -130, 0, 130 with y 40, -40, 40.
                oriPos.x = -65 * (m_rewardInfoList.Count - 1) + 130 * ix;
                oriPos.y = ((ix + 1) % 2 == 0) ? -40 : 40;
            }

            TreasureChestList[ix].transform.localPosition = oriPos;

            // Each button is moved onto its chest, keeping only its own z.
            Vector3 newPos = Button_TreasureList[ix].transform.localPosition;
            newPos.x = oriPos.x;
            newPos.y = oriPos.y;
            Button_TreasureList[ix].transform.localPosition = newPos;

            // Every chest is hidden and every button disabled first; only indices with a reward
            // are shown again below.
            TreasureChestList[ix].gameObject.SetActive(false);
            Button_TreasureList[ix].SetEnable(false);

            Button_TreasureList[ix].AddEventListener("selected", onSelectedTreasureButtons);

            if (ix < m_rewardInfoList.Count)
            {
                TreasureChestList[ix].gameObject.SetActive(true);
                
				// In zone 1 stage 1 only the first chest is clickable, and a tutorial event points
				// at its button.
				if ((GameDataManager.Instance.ZoneNumber != 1) || (GameDataManager.Instance.StageNumber != 1) )
					Button_TreasureList[ix].SetEnable(true);
				else
				{
					if (ix == 0)
					{
						Button_TreasureList[ix].SetEnable(true);
						DispatchEvent(new TutorialEvent("finish scene", Button_TreasureList[ix].gameObject, TileType.Normal));
					}
				}
					
                RewardInfo _reward = m_rewardInfoList[ix];
                TreasureChestList[ix].SetRewardInfo(_reward);
            }
        }
    }


    /// <summary>
    /// 선택 버튼선택 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onSelectedTreasureButtons(BaseEvent _event)
    {
        GameObject selectedTreasureButton = _event.GetTarget();

        for (int ix = 0; ix < Button_TreasureList.Length; ix++)
        {
            if (selectedTreasureButton == Button_TreasureList[ix].gameObject)
            {
                //보물 버튼이 클릭이 가능할때 두번째 버튼을 강제로 클릭 가능하게 한다.
				if ((GameDataManager.Instance.ZoneNumber == 1) && (GameDataManager.Instance.StageNumber == 1))
				{
					// Index 1 is used directly here, so at least two treasure buttons are
					// required.
					DispatchEvent(new TutorialEvent("finish scene", Button_TreasureList[1].gameObject, TileType.Normal));

					if (!Button_TreasureList[ix].IsEnable())
						Button_TreasureList[1].SetEnable(true);
				}

                // Disabled before opening so the same chest cannot be picked twice.
                Button_TreasureList[ix].SetEnable(false);
                openTreasureChest(ix);
            }
        }
    }


    /// <summary>
    /// 모두 열기 선택 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onSelectedAllOpen(BaseEvent _event)
    {
        for (int ix = 0; ix < m_rewardInfoList.Count; ix++)
        {
            // Skips indices already recorded, so no reward is granted twice.
            if (m_openedIndexList.IndexOf(ix) == -1)
            {
                Button_TreasureList[ix].SetEnable(false);
                openTreasureChest(ix);
            }
        }
    }


    /// <summary>
    /// 공유 선택 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onSelectedShared(BaseEvent _event)
    {
    }

    /// <summary>
    /// 네트워크 에러.
    /// </summary>
    /// <param name="_event">OmnibusLibrary BaseEvent.</param>
    private void onErrorNetwork(BaseEvent _event)
    {
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        // Removes every listener on WebManager, not just this panel's, and then shows the
        // discard-network popup; Close is not re-enabled here.
        WebManager.Instance.RemoveAllEventListener();

        GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }

    private void onCompleteTransferPaidFP(BaseEvent _event)
    {
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteTransferPaidFP);

        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetFriendlyPoint");

        // Only a non-null result with a nonzero code is handled as failure, with a popup just for
        // the message code; every other case takes the success branch.
        if (WebManager.Instance.GetHashtableResultData() != null && errorCode != 0)
        {
            if (errorCode == (int)WebErrorCode.MESSAGE)
            {
                string msg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetFriendlyPoint");
                GameGUIManager.Instance.PopupPanelManager.OpenWarningPanel(msg);
            }
        }
        else
        {
            // Marks the friendly points as paid so onCloseEveryplay does not request them again
            // during this appearance.
            m_isPaidFP = true;
            updateUIs();

            // Only chests that hold a reward get their UI enabled.
            for (int ix = 0; ix < m_rewardInfoList.Count; ix++)
            {
                TreasureChest treasureChest = TreasureChestList[ix];
                treasureChest.EnableUIs();
            }

            Button_Share.SetEnable(false);
            Button_Close.SetEnable(true);

			// Reports a gain of 10 friendly points, labelled with the zone and stage pair, for
			// example "3-7".
			TapjoyDelegator.TrackEvent("화폐",
									"우정포인트",
									"에브리플레이",
									GameDataManager.Instance.ZoneNumber.ToString() + "-" + GameDataManager.Instance.StageNumber.ToString(),
									"우정 포인트 획득 수량",
									10,
									null,
									0,
									null,
									0);
        }
    }

    /// <summary>
    /// startUpload EventListener
    /// </summary>
    /// <param name="_videoID">Video ID</param>
    private void onStartUpload(int _videoID)
    {
        // Sets the flag once; later calls change nothing.
        if (!m_isCompleteUpload)
        {
            m_isCompleteUpload = true;
        }
    }

    /// <summary>
    /// closeEveryplay EventListener
    /// </summary>
    private void onCloseEveryplay()
    {
        // The request is sent only after an upload and only if the points are not yet paid.
        // Otherwise the panel finishes the flow the same way onCompleteTransferPaidFP does on
        // success, but without paying or tracking.
        if (m_isCompleteUpload && !m_isPaidFP)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteTransferPaidFP);
				
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetFriendlyPoint(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), 1), false, false);
            }
            else
            {
                GameGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
        else
        {
            updateUIs();

            for (int ix = 0; ix < m_rewardInfoList.Count; ix++)
            {
                TreasureChest treasureChest = TreasureChestList[ix];
                treasureChest.EnableUIs();
            }

            Button_Share.SetEnable(false);
            Button_Close.SetEnable(true);
        }
    }    

    /// <summary>
    /// 얻었던 업적을 모두 전송했을 때.
    /// </summary>
    /// <param name="_isSuccess">전송 성공 유무</param>
    private void onCompleteTransferAchievements(bool _isSuccess)
    {
        // Only logs the transfer result.
        Debug.Log("***** Achievement Transfer " + _isSuccess);
    }

    #endregion
}
