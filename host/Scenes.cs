// The scenes the console player registers, with their root components, and the content of their objects and prefabs
// where a field's declared type is a base class (Unity's scene and prefab files): shared with the tests.
using System;
using UnityEngine;

public static class Scenes
{
	// LoginScene carries the persistent managers, then its root (LoginGUIManager, last).
	public static readonly Type[] LoginSceneRoots =
	{
		typeof(StringManager), typeof(PreferenceManager), typeof(SoundManager), typeof(EffectManager), typeof(SceneLoader),
		typeof(WebManager), typeof(UserDataManager), typeof(GameDataManager), typeof(ChinaSDKMgr), typeof(LoginGUIManager),
	};

	public static readonly Type[] WorldMapSceneRoots = { typeof(DBManager), typeof(WorldMapGUIManager) };

	public static readonly Type[] GameSceneRoots = { typeof(TileObjectManager), typeof(CaveManager), typeof(GameGUIManager), typeof(GameManager) };

	public static void Register()
	{
		EngineHost.RegisterScene("LoginScene", LoginSceneRoots);
		EngineHost.RegisterScene("WorldMapScene", WorldMapSceneRoots);
		EngineHost.RegisterScene("GameScene", GameSceneRoots);

		// The panel managers' panels declared as BasePanel.
		Field(typeof(LoginPanelManager), "Panel_Blind", typeof(BlindPanel));
		Field(typeof(LoginPanelManager), "Panel_DataLoading", typeof(DataLoadingPanel));
		Field(typeof(WorldMapPanelManager), "Panel_Achievement", typeof(AchievementPanel));
		Field(typeof(WorldMapPanelManager), "Panel_CompensationGuide", typeof(CompensationGuidePanel));
		Field(typeof(WorldMapPanelManager), "Panel_CutScene", typeof(CutScenePanel));
		Field(typeof(WorldMapPanelManager), "Panel_FailedGuide", typeof(FailedGuidePanel));
		Field(typeof(WorldMapPanelManager), "Panel_Loading", typeof(LoadingPanel));
		Field(typeof(WorldMapPanelManager), "Panel_Option", typeof(OptionPanel));
		Field(typeof(WorldMapPanelManager), "Panel_Coupon", typeof(CouponPanel));
		Field(typeof(WorldMapPanelManager), "Panel_DataLoading", typeof(DataLoadingPanel));
		Field(typeof(WorldMapPanelManager), "Panel_Blind", typeof(BlindPanel));
		Field(typeof(WorldMapPanelManager), "Panel_FriendInfo", typeof(FriendInfoPanel));
		Field(typeof(AchievementPanel), "Panel_ClothCollection", typeof(ClothCollectionPanel));

		// Tabs: the inner panels and their buttons, in tab order.
		Tabs(typeof(AccountPanel), typeof(BasePanel), typeof(BasePanel));
		Tabs(typeof(OptionPanel), typeof(ConfigTabPanel), typeof(AccountTabPanel), typeof(CouponPanel), typeof(CreditPanel));
		Tabs(typeof(CharacterInfoPanel), typeof(CharacterPanel), typeof(ClothPanel), typeof(RunePanel));
		Tabs(typeof(ShopPanel), typeof(GoodsShopPanel), typeof(GoodsShopPanel), typeof(GoodsShopPanel), typeof(GoodsShopPanel));
		Tabs(typeof(FriendPanel), typeof(FriendListPanel), typeof(FriendListPanel), typeof(SearchFriendPanel));
		Field(typeof(FriendPanel), "RadioButtonList", typeof(BaseUIButton), typeof(AlarmableUIButton), typeof(BaseUIButton));

		// The title bar of the panels that change its text.
		EngineHost.RegisterValue(typeof(StageSelectPanel), "Type_Label", SelveLin.LabelType.Title_Stage_Zone_1);
		EngineHost.RegisterValue(typeof(GameStartPanel), "Type_Label", SelveLin.LabelType.Title_Stage_Zone_1);
		EngineHost.RegisterValue(typeof(RunePanel), "Type_Label", SelveLin.LabelType.Title_RuneEquipped);
		EngineHost.RegisterValue(typeof(CraftedResultPanel), "Type_Label", SelveLin.LabelType.Title_Crafting_Success);
		EngineHost.RegisterValue(typeof(AccumulatePanel), "Type_Label", SelveLin.LabelType.Title_Achievement_Stage);

		EngineHost.RegisterValue(typeof(WorldMapGUIManager), "Counter_Gold.Type", SelveLin.GoodsType.Gold);
		EngineHost.RegisterValue(typeof(WorldMapGUIManager), "Counter_Diamond.Type", SelveLin.GoodsType.Diamond);
		EngineHost.RegisterValue(typeof(WorldMapGUIManager), "Counter_Star.Type", SelveLin.GoodsType.Star);
		SelveLin.LabelType[] shops = { SelveLin.LabelType.Title_GoldShop, SelveLin.LabelType.Title_DiamondShop, SelveLin.LabelType.Title_HourglassShop, SelveLin.LabelType.Title_PackageShop };
		for (int i = 0; i < shops.Length; i++) EngineHost.RegisterValue(typeof(ShopPanel), "TabPanelList[" + i + "].Type_Label", shops[i]);

		// The daily roulette's eight slots, 45 degrees apart.
		Field(typeof(RoulettePanel), "Obj_SlotList", Many(typeof(GameObject), 8));
		EngineHost.RegisterPrefab("Prefabs/Prefab_Icon_Rune", typeof(RuneImage));

		// Panels that find the shared loading, message and profile panels by name.
		Found(typeof(AccountTabPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(AccumulatePanel), "Panel_MessagePopup");
		Found(typeof(AchievementPanel), "Panel_DataLoading");
		Found(typeof(CharacterInfoPanel), "Panel_DataLoading");
		Found(typeof(CharacterPanel), "Panel_DataLoading");
		Found(typeof(ClothPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(CouponPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(DailyQuestPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(EventShopPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(GachaPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(GameStartPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(GoodsShopPanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(InfinityGameStartPanel), "Panel_DataLoading", "Panel_MessagePopup", "Panel_FriendInfo");
		Found(typeof(InfinityFriendRankPanel), "Panel_FriendInfo");
		Found(typeof(InfinityTopRankPanel), "Panel_FriendInfo");
		Found(typeof(RunePanel), "Panel_DataLoading", "Panel_MessagePopup");
		Found(typeof(ShopPanel), "Panel_MessagePopup");

		// Options, account, coupon and notices (jobs 2-4, 24-30): the coupon page lists four notices; the letter and
		// friend panels find the shared popup and loading panels by name, as the coupon and account tabs do.
		Field(typeof(CouponPanel), "GUIText_NameList", Many(typeof(GUITextDelegator), 4));
		Field(typeof(CouponPanel), "GUIText_DescList", Many(typeof(GUITextDelegator), 4));
		Found(typeof(LetterPanel), "Panel_Loading", "Panel_MessagePopup");
		Found(typeof(FriendPanel), "Panel_DataLoading");
		// The credits list every list item prefab under Prefabs: the credit item (Prefab_Credit_).
		EngineHost.RegisterPrefab("Prefabs/Prefab_Credit_0", typeof(UIListItemContainer));

		// Job 17, the goods shop: the gold, diamond and hourglass tabs show five goods entries each, the package tab
		// five packages (GoodsShopPanel.ITEM_COUNT; it lays out PackageShopItemController entries wider).
		for (int i = 0; i < 3; i++) Field(typeof(ShopPanel), "TabPanelList[" + i + "].ItemList", Many(typeof(GoodsShopItemController), 5));
		Field(typeof(ShopPanel), "TabPanelList[3].ItemList", Many(typeof(PackageShopItemController), 5));

		// Job 18, the event shop: its pages turn by a sideways drag ("left" / "right") over the upper half of the screen
		// (a DragableArea's area rises from its centre).
		EngineHost.RegisterValue(typeof(EventShopPanel), "Area_Dragable.IsVertical", false);
		EngineHost.RegisterValue(typeof(EventShopPanel), "Area_Dragable.TouchableArea", new Vector2(960f, 320f));

		// Drag areas (jobs 5, 6, 12): the endless start panel's rank lists have their own (their code pages by "up" and
		// "down"); the hero turns and the stage select pages its zones by a sideways drag over the same area as the event shop.
		Field(typeof(InfinityFriendRankPanel), "DragableArea", typeof(DragableArea));
		Field(typeof(InfinityTopRankPanel), "DragableArea", typeof(DragableArea));
		Field(typeof(CharacterSelector), "DragableArea", typeof(DragableArea));
		foreach (var (owner, field) in new[] { (typeof(CharacterSelector), "DragableArea"), (typeof(StageSelectPanel), "Area_Dragable") })
		{
			EngineHost.RegisterValue(owner, field + ".IsVertical", false);
			EngineHost.RegisterValue(owner, field + ".TouchableArea", new Vector2(960f, 320f));
		}
		// No close button (nor the back key, BasePanel.Update) on the rows and parts of a panel (mail rows, tabs, the rank
		// lists, the records' inner panels), on the daily roulette (its spin closes it) and on GameScene's count-down,
		// loading and continue panels.
		foreach (Type part in new[] { typeof(LetterItemPanel), typeof(ConfigTabPanel), typeof(AccountTabPanel), typeof(CreditPanel),
			typeof(CharacterPanel), typeof(ClothPanel), typeof(RunePanel), typeof(GoodsShopPanel), typeof(FriendListPanel), typeof(SearchFriendPanel),
			typeof(InfinityFriendRankPanel), typeof(InfinityTopRankPanel), typeof(AccumulatePanel), typeof(ClothCollectionPanel),
			typeof(RoulettePanel), typeof(CountDownPanel), typeof(LoadingPanel), typeof(ContinuePanel) })
			Found(part, "Button_Close");
		Found(typeof(AccountPanel), "TabPanelList[0].Button_Close", "TabPanelList[1].Button_Close");
		// Nor on the popups that answer only through their own buttons while their opener waits for the answer: the
		// message popup ("confirm", "cancel") and the friend warning (CONFIRM, CANCEL).
		Found(typeof(MessagePopupPanel), "Button_Close");
		Found(typeof(FriendsWarningPanel), "Button_Close");
		// Array lengths: a zone's three stages (ZoneDB s_stage to e_stage); three controls and on/off options; the cut
		// scene's eleven cuts (its last subtitle is on cut 11); two outfits a character (ClothDB) on the outfit tab, its
		// character group as its four character buttons; the collection's page of six (ITEM_COUNT); one slot a daily quest
		// (DailyQuestDB); the records' two tabs; a friend page's four rows. No entries of their own: a tab panel's group
		// gets its tab buttons (TabPanel.Awake); the mailbox's confirm list, which no script reads (each row has its own);
		// the event shop's notice label groups, as the string table has no event shop notice.
		Length(typeof(StagePage), 3, "Button_PosterList");
		Length(typeof(ConfigTabPanel), 3, "RadioGroup_Control.RadioButtonList");
		Length(typeof(ConfigTabPanel), 2, "RadioGroup_Effect.RadioButtonList", "RadioGroup_BGM.RadioButtonList", "RadioGroup_Vibrate.RadioButtonList");
		Length(typeof(CutScenePanel), 11, "Image_CutList");
		Length(typeof(ClothPanel), 2, "Button_ClothList", "Icon_ClothList", "Image_ClothLockerList", "ButtonGroup_Cloth.RadioButtonList");
		Length(typeof(ClothPanel), 4, "ButtonGroup_Character.RadioButtonList");
		Length(typeof(ClothCollectionPanel), 6, "Image_ClothIconList", "Image_LockerList", "RadioButton_ItemList", "GUIText_ClothGradeList",
			"TabGroup_Items.RadioButtonList");
		Length(typeof(DailyQuestPanel), 4, "Progress_QuestValueList", "Button_RequestRewardList", "Label_CompleteCompensateList",
			"Image_CompleteCompensateList", "Image_GoldCompensationList", "Image_DiamondCompensationList", "Image_SandglassCompensationList",
			"Image_FriendPointCompensationList", "Text_RewardValueList", "GUIText_QuestDescList", "GUIText_QuestValueList");
		Length(typeof(AchievementPanel), 2, "TabGroup.RadioButtonList");
		Length(typeof(FriendListPanel), 4, "RadioButtonGroup.RadioButtonList");
		Found(typeof(TabPanel), "RadioButtonGroup.RadioButtonList");
		// The stage and endless start panels page their friends four at a time (InfinityGameStartPanel's "With 4 buttons");
		// their friend buttons are the friend radio group's buttons, the endless start's two rank tabs its rank group's.
		foreach (Type start in new[] { typeof(GameStartPanel), typeof(InfinityGameStartPanel) })
		{
			Length(start, 4, "Button_FriendList", "Image_FriendTypeList", "Image_FriendClothList", "GUIText_FriendNameList",
				"GUIText_FriendRemainTimeList", "GUIText_FriendCharGradeList");
			EngineHost.RegisterLink(start, "FriendRadioButtonGroup.RadioButtonList", "Button_FriendList");
		}
		EngineHost.RegisterLink(typeof(InfinityGameStartPanel), "RankRadioButtonGroup.RadioButtonList", "Button_FriendRank", "Button_TopRank");
		Found(typeof(LetterPanel), "Button_ConfirmList");
		Found(typeof(EventShopPanel), "MentsLabelsList");

		// GameScene (the run): the panels declared as BasePanel, the lanes of a wall, the backgrounds (five per zone of
		// ZoneDB), the combo count's first text, and the tile objects' prefabs (pooled or made by Tile).
		Field(typeof(GamePanelManager), "Panel_Blind", typeof(BlindPanel));
		Field(typeof(GamePanelManager), "Panel_Loading", typeof(LoadingPanel));
		Field(typeof(GamePanelManager), "Panel_Pause", typeof(PausePanel));
		Field(typeof(GamePanelManager), "Panel_CountDown", typeof(CountDownPanel));
		Field(typeof(GamePanelManager), "Panel_Finish", typeof(FinishPanel));
		Field(typeof(GamePanelManager), "Panel_InfinityFinish", typeof(InfinityFinishPanel));
		Field(typeof(GamePanelManager), "Panel_Compensation", typeof(CompensationPanel));
		Field(typeof(GamePanelManager), "Panel_DataLoading", typeof(DataLoadingPanel));
		Field(typeof(GamePanelManager), "Panel_DiscardNetwork", typeof(DiscardNetworkPanel));
		Found(typeof(CompensationPanel), "Panel_DataLoading");
		Field(typeof(Wall), "TileList", Many(typeof(Tile), GameVariables.MAX_TILE_COUNT));
		Field(typeof(BackgroundController), "BackgroundList", Many(typeof(GameBackground), 10));
		EngineHost.RegisterValue(typeof(ComboIndicator), "Text_ComboCount.text", "0");
		foreach (string star in new[] { "GoldStar", "SilverStar", "RainbowStar" }) TilePrefab(star, typeof(ColorTileEffectObject));
		foreach (string coin in new[] { "GoldCoin", "SilverCoin", "RainbowCoin" }) TilePrefab(coin, typeof(AddGoldTileEffectObject));
		TilePrefab("RandomBox", typeof(RandomBoxTileEffectObject));
		TilePrefab("RainbowFlower", typeof(FlowerTileEffectObject));
		TilePrefab("TrapBomb", typeof(BombTileEffectObject));
		TilePrefab("TrapCylinder", typeof(CylinderTileEffectObject));
		TilePrefab("TrapGears", typeof(GearTileEffectObject));
		TilePrefab("TrapSpears", typeof(SpearTileEffectObject));
		TilePrefab("TrapStone", typeof(StoneTileEffectObject));
		// The run's effects (combo, star, wave change): particle one-shots that report their end.
		foreach (string effect in new[] { "25132", "25016", "25135" }) EngineHost.RegisterPrefab("Prefabs/Effects/" + effect, typeof(ShurikenParticleEffect));

		// Friends, mail, daily quests, achievements and roulette (jobs 19-23): the panels that find the shared friend
		// warning, profile, loading and message panels by name; the shared friend warning is the scene's
		// "Panel_FriendWarning"; a friend list page has four rows (FriendListPanel.ITEM_COUNT).
		Found(typeof(FriendPanel), "Panel_Warning");
		Found(typeof(FriendListPanel), "Panel_FriendInfo", "Panel_Warning");
		Found(typeof(SearchFriendPanel), "Panel_Warning");
		EngineHost.RegisterName(typeof(WorldMapPanelManager), "Panel_FriendsWarning", "Panel_FriendWarning");
		Field(typeof(FriendListPanel), "Button_FriendItemList", Many(typeof(FriendListItemButton), 4));

		// Characters, outfits and runes (jobs 13-15): the outfit tab pages its characters four at a time; the rune tab
		// shows twelve runes a page (ITEM_COUNT_PER_PAGE) under eight type tabs.
		foreach (var (field, type) in new[] { ("Button_CharacterList", typeof(BaseUIButton)), ("Image_LockerList", typeof(SimpleSprite)),
			("Icon_CharacterList", typeof(BaseItemImage)), ("GUIText_CharacterLevelList", typeof(GUITextDelegator)) })
			Field(typeof(ClothPanel), field, Many(type, 4));
		foreach (var (field, type) in new[] { ("RadioButton_ItemList", typeof(BaseUIButton)), ("Image_RuneIconList", typeof(RuneImage)),
			("Image_SlotList", typeof(GameObject)), ("Image_HighLightList", typeof(SimpleSprite)), ("GUIText_RuneRefineLevelList", typeof(GUITextDelegator)) })
			Field(typeof(RunePanel), field, Many(type, 12));
		Field(typeof(RunePanel), "RadioButton_ArrangeList", Many(typeof(BaseUIButton), 8));
		Field(typeof(RunePanel), "GUIText_ArrangeLabelList", Many(typeof(GUITextDelegator), 8));
		// The end of a run (jobs 9-12, 25): back on the world map, the hero's level-up effect is a one-shot that reports its
		// end (CharacterSelector destroys it then).
		EngineHost.RegisterPrefab("Prefabs/Effects/25020", typeof(ShurikenParticleEffect));
	}

	static void TilePrefab(string name, Type effect) { EngineHost.RegisterPrefab("Prefabs/Prefab_" + name, effect, typeof(TileEffecter)); }

	static void Field(Type owner, string field, params Type[] content) { EngineHost.RegisterField(owner, field, content); }

	static Type[] Many(Type type, int count) { Type[] types = new Type[count]; Array.Fill(types, type); return types; }

	// Array fields (or "Child.Field" paths) of an owner with the given number of entries of their element type.
	static void Length(Type owner, int count, params string[] fields)
	{
		foreach (string field in fields)
		{
			Type type = owner;
			foreach (string name in field.Split('.')) type = type.GetField(name).FieldType;
			Field(owner, field, Many(type.GetElementType(), count));
		}
	}

	static void Tabs(Type owner, params Type[] panels)
	{
		EngineHost.RegisterField(owner, "TabPanelList", panels);
		EngineHost.RegisterField(owner, "RadioButtonList", Array.ConvertAll(panels, p => typeof(BaseUIButton)));
	}

	static void Found(Type owner, params string[] fields)
	{
		foreach (string field in fields) EngineHost.RegisterField(owner, field);
	}
}
