using UnityEngine;
using System.Collections;
using SelveLin;

/// <summary>
/// The character tab of the character info panel: the selected character's grade (its refine
/// level), its refine prices in gold and in diamonds (CharDB) with a refine button for each, and
/// two shortcuts to its outfits ("up", the cloth tab) and its rune ("down", the rune tab). The
/// first refine buys the character (the server refuses it while its lock is not met) and brings
/// the character's reward rune in; too little gold or diamonds gives "cancel" (the shop).
/// </summary>
public class CharacterPanel : BasePanel
{
	public BaseUIButton Button_Cloth;
	public BaseUIButton Button_Rune;
	public BaseUIButton Button_RefineByGold;
	public BaseUIButton Button_RefineByDiamond;
	public GUITextDelegator GUIText_CharGrade;
	public SpriteText Text_GoldPrice;
	public SpriteText Text_DiamondPrice;

	public CharacterCompensationPanel Panel_CharacterCompensation;
	public DataLoadingPanel Panel_DataLoading;

	GoodsType m_refineGoodsType;


//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();

		Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();

		disableUIs();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		Button_Cloth.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_Rune.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_RefineByGold.AddEventListener(BaseEvent.SELECTED, onSelectedRefineButtons);
		Button_RefineByDiamond.AddEventListener(BaseEvent.SELECTED, onSelectedRefineButtons);

		updateUIs();
	}

	protected override void dismissStart()
	{
		Button_Cloth.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_Rune.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_RefineByGold.RemoveEventListener(BaseEvent.SELECTED, onSelectedRefineButtons);
		Button_RefineByDiamond.RemoveEventListener(BaseEvent.SELECTED, onSelectedRefineButtons);

		disableUIs();

		base.dismissStart();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void disableUIs()
	{
		Button_Cloth.SetEnable(false);
		Button_Rune.SetEnable(false);
		Button_RefineByGold.SetEnable(false);
		Button_RefineByDiamond.SetEnable(false);
		GUIText_CharGrade.SetVisible(false);
		Text_GoldPrice.gameObject.SetActive(false);
		Text_DiamondPrice.gameObject.SetActive(false);
	}

	private void updateUIs()
	{
		CharacterName characterName = UserDataManager.Instance.GetSelectedCharacterName();
		int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(characterName).RefineLevel;
		CharInfo charInfo = selectedCharInfo();

		// Grades from 25 on are the master grade.
		GUIText_CharGrade.SetText(refineLevel >= 25 ? "M" : refineLevel.ToString());
		GUIText_CharGrade.SetVisible(refineLevel > 0);

		// Prices of 100 or more get thousands separators, as the outfit tab's do.
		Text_GoldPrice.Text = (charInfo.RefinePriceByGold > 99) ? string.Format("{0:0,0}", charInfo.RefinePriceByGold) : charInfo.RefinePriceByGold.ToString();
		Text_DiamondPrice.Text = (charInfo.RefinePriceByDiamond > 99) ? string.Format("{0:0,0}", charInfo.RefinePriceByDiamond) : charInfo.RefinePriceByDiamond.ToString();
		Text_GoldPrice.gameObject.SetActive(true);
		Text_DiamondPrice.gameObject.SetActive(true);

		// A character at its highest refine level cannot be refined any more.
		Button_RefineByGold.SetEnable(refineLevel < charInfo.MaxRefineLevel);
		Button_RefineByDiamond.SetEnable(refineLevel < charInfo.MaxRefineLevel);
		Button_Cloth.SetEnable(true);
		Button_Rune.SetEnable(true);
	}

	private CharInfo selectedCharInfo()
	{
		return DBManager.Instance.GetCharInfoByID(CharacterUtility.ConvertCharacterNameToIndex(UserDataManager.Instance.GetSelectedCharacterName()));
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedButtons(BaseEvent _event)
	{
		GameObject target = _event.GetTarget();

		if (target == Button_Cloth.gameObject)
		{
			DispatchEvent(new BaseEvent("up", gameObject));
		}
		else if (target == Button_Rune.gameObject)
		{
			DispatchEvent(new BaseEvent("down", gameObject));
		}
	}

	private void onSelectedRefineButtons(BaseEvent _event)
	{
		CharacterName characterName = UserDataManager.Instance.GetSelectedCharacterName();
		CharInfo charInfo = selectedCharInfo();

		m_refineGoodsType = (_event.GetTarget() == Button_RefineByGold.gameObject) ? GoodsType.Gold : GoodsType.Diamond;
		bool isEnough = (m_refineGoodsType == GoodsType.Gold)
			? UserDataManager.Instance.GetGoldCount() >= charInfo.RefinePriceByGold
			: UserDataManager.Instance.GetDiamondCount() >= charInfo.RefinePriceByDiamond;

		if (isEnough == false)
		{
			DispatchEvent(new BaseEvent("cancel", gameObject));
		}
		else if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			DispatchEvent(new BaseEvent("selected", gameObject));
			disableUIs();
			Panel_DataLoading.BringIn();

			// The tab's character is the selected one, so the server plays it from now on too.
			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompleteTransferRefine);
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetCharacter(
				UserDataManager.Instance.GetAccountSeq(),
				UserDataManager.Instance.GetCertificationKey(),
				CharacterUtility.ConvertCharacterNameToIndex(characterName), true,
				UserDataManager.Instance.GetWearingClothIDByCharacter(characterName), m_refineGoodsType), false, false);
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}

	/// <summary>
	/// The refine's reply: the balance, the new refine level and, when the refine bought the
	/// character, its first outfit and the seq of its reward rune, which the compensation panel
	/// then shows.
	/// </summary>
	private void onCompleteTransferRefine(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteTransferRefine);
		Panel_DataLoading.Dismiss();

		Hashtable resultData = WebManager.Instance.GetHashtableResultData();
		int errorCode = WebResultFactory.GetErrorCode(resultData, "tSetCharacter", 0);

		if (resultData == null || errorCode != (int)WebErrorCode.SUCCESS)
		{
			if (errorCode == (int)WebErrorCode.MESSAGE)
			{
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(WebResultFactory.GetErrorMessage(resultData, "tSetCharacter", 0));
			}
			else
			{
				updateUIs();
				DispatchEvent(new BaseEvent("complete", gameObject));
			}
			return;
		}

		CharacterName characterName = UserDataManager.Instance.GetSelectedCharacterName();
		int characterIndex = CharacterUtility.ConvertCharacterNameToIndex(characterName);
		CharInfo charInfo = selectedCharInfo();
		AccountGoodsInfo accountInfo = WebResultFactory.CreateAccountInfoList(resultData, "tSetCharacter");
		int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(characterName).RefineLevel;

		// The server's balance gets the price added back, which the counter's change takes off
		// again, as the outfit tab books a craft.
		if (m_refineGoodsType == GoodsType.Gold)
		{
			if (accountInfo.Gold >= 0)
				UserDataManager.Instance.SetGoldCount(accountInfo.Gold + charInfo.RefinePriceByGold);
			WorldMapGUIManager.Instance.ChangeGold(charInfo.RefinePriceByGold * -1);
		}
		else
		{
			if (accountInfo.Diamond >= 0)
				UserDataManager.Instance.SetDiamondCount(accountInfo.Diamond + charInfo.RefinePriceByDiamond);
			WorldMapGUIManager.Instance.ChangeDiamond(charInfo.RefinePriceByDiamond * -1);
		}

		if (refineLevel == 0)
		{
			UserDataManager.Instance.AddClothByID(1000 + characterIndex * 100 + 1, 1);
		}
		UserDataManager.Instance.SetCharacterRefineLevel(characterName,
			WebResultFactory.ReadInt(WebResultFactory.GetEntry(resultData, "tSetCharacter", 0), "refine", refineLevel + 1));

		updateUIs();

		if (accountInfo.Seq > 0)
		{
			UserDataManager.Instance.AddRune(charInfo.RewardID, charInfo.RewardGrade, charInfo.RewardLevel, accountInfo.Seq, true, 0, 0.0f);

			Panel_CharacterCompensation.SetCompensationRuneInfo(charInfo.RewardID, charInfo.RewardGrade, charInfo.RewardLevel);
			Panel_CharacterCompensation.AddEventListener("close", onCloseCompensationPanel);
			Panel_CharacterCompensation.BringIn();
		}
		else
		{
			DispatchEvent(new BaseEvent("complete", gameObject));
		}
	}

	private void onCloseCompensationPanel(BaseEvent _event)
	{
		Panel_CharacterCompensation.RemoveEventListener("close", onCloseCompensationPanel);

		DispatchEvent(new BaseEvent("complete", gameObject));
	}

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		// As the other tabs do: every WebManager listener goes, the pending "complete" included.
		WebManager.Instance.RemoveAllEventListener();

		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
}
