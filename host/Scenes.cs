// The scenes the console player registers, with their root components, and the content of their objects and prefabs
// where a field's declared type is a base class (Unity's scene and prefab files): shared with the tests.
using System;
using UnityEngine;

public static class Scenes
{
	// LoginScene carries the persistent managers, then its root (LoginGUIManager, last). GameScene is empty until its
	// roots (GameGUIManager and GameManager) are written.
	public static readonly Type[] LoginSceneRoots =
	{
		typeof(StringManager), typeof(PreferenceManager), typeof(SoundManager), typeof(EffectManager), typeof(SceneLoader),
		typeof(WebManager), typeof(UserDataManager), typeof(GameDataManager), typeof(ChinaSDKMgr), typeof(LoginGUIManager),
	};

	public static readonly Type[] WorldMapSceneRoots = { typeof(DBManager), typeof(WorldMapGUIManager) };

	public static void Register()
	{
		EngineHost.RegisterScene("LoginScene", LoginSceneRoots);
		EngineHost.RegisterScene("WorldMapScene", WorldMapSceneRoots);
		EngineHost.RegisterScene("GameScene");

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
		// The letter panel finds its loading and message panels by name too; a popup of its own would be the one the
		// rune tab's extract finds.
		Found(typeof(LetterPanel), "Panel_Loading", "Panel_MessagePopup");
	}

	static void Field(Type owner, string field, params Type[] content) { EngineHost.RegisterField(owner, field, content); }

	static Type[] Many(Type type, int count) { Type[] types = new Type[count]; Array.Fill(types, type); return types; }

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
