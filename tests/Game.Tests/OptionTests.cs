/*
 * Opens the world map's option tabs, coupon, help and notice panels and checks their results
 * against the test server. The helper open taps a button and waits for a panel. openOption opens
 * the options on their first tab, taps another tab's radio button when one is asked for, and
 * returns the tab panel cast to the type needed. popupAnswer waits for the message popup, reads
 * its text, confirms it and waits for it to close, so each answer is consumed before the next
 * step. Tests compare on-screen text, stored preferences and the server's own replies, taken
 * through Engine.Ask or server.Handle.
 */
using System;
using System.Collections.Generic;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The world map's options, account, coupon, help and notice panels, opened from their buttons, against the server stand-in.
public class OptionTests
{
	private static void open(BaseUIButton _button, BasePanel _panel)
	{
		Engine.Tap(_button);
		Engine.RunUntil(() => _panel.IsOpended(), 300);
	}

	// The options panel on the given tab.
	private static T openOption<T>(WorldMapPanelManager _panels, int _tab) where T : BasePanel
	{
		// Tab indices line up across RadioButtonList and TabPanelList. Tab 0 is shown as soon as
		// the panel opens, so it needs no radio tap.
		OptionPanel option = (OptionPanel)_panels.Panel_Option;
		open(WorldMapGUIManager.Instance.Button_Option, option.TabPanelList[0]);
		if (_tab != 0)
			open(option.RadioButtonList[_tab], option.TabPanelList[_tab]);
		// The cast throws if the tab's panel is not a T.
		return (T)option.TabPanelList[_tab];
	}

	private static string popupAnswer(WorldMapPanelManager _panels)
	{
		Engine.RunUntil(() => _panels.Panel_MessagePopup.IsOpended(), 300);
		// The text is read before Confirm, because the popup closes after the tap.
		string message = _panels.Panel_MessagePopup.GetMessage();
		Engine.Tap(_panels.Panel_MessagePopup.Button_Confirm);
		Engine.RunUntil(() => !_panels.Panel_MessagePopup.IsOpended(), 60);
		return message;
	}

	private static void changeNickname(AccountTabPanel _account, WorldMapPanelManager _panels, string _nickname)
	{
		Engine.Tap(_account.Button_Nickname_Change);
		EZHost.Type(_account.Textfield_Nickname.gameObject, _nickname);
		Engine.Tap(_account.Button_Nickname_Regist);
		// Only the first popup is dismissed here; callers read any further popup themselves.
		popupAnswer(_panels);
	}

	[Fact]
	public void TheCouponPageListsTheNoticesAndAKnownCodeSendsItsGiftByMail()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			CouponPanel coupon = (CouponPanel)panels.Panel_Coupon;
			open(WorldMapGUIManager.Instance.Button_Coupon, coupon);
			// The lists are read only once the register button is enabled.
			Engine.RunUntil(() => coupon.Button_Coupon_Regist.IsEnable(), 120);
			Assert.Equal("Welcome gift", coupon.GUIText_NameList[0].GetText());
			Assert.Equal("5 hourglasses by mail", coupon.GUIText_DescList[1].GetText());

			EZHost.Type(coupon.Textfield_Coupon.gameObject, "welcome");
			Engine.Tap(coupon.Button_Coupon_Regist);
			// A known code answers with string 132, lights the letter button's alarm and puts the
			// gift into the server's mailbox list.
			Assert.Equal(StringManager.Instance.GetData(132), popupAnswer(panels));
			Assert.True(WorldMapGUIManager.Instance.Button_Letter.Image_Alarm.gameObject.activeSelf);
			Assert.Contains("\"title\":\"Welcome gift\"", Engine.Ask(server, "tGetMailBoxList"));

			EZHost.Type(coupon.Textfield_Coupon.gameObject, "NOSUCHCODE");
			Engine.Tap(coupon.Button_Coupon_Regist);
			// An unknown code answers with string 133.
			Assert.Equal(StringManager.Instance.GetData(133), popupAnswer(panels));
		});
	}

	[Fact]
	public void AnEmptyCouponCodeIsRefusedWithoutARequest()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// Reaching the coupon page through the options tab gives the same CouponPanel type.
			CouponPanel coupon = openOption<CouponPanel>(panels, (int)BaseOption.OptionTab.Coupon);
			Engine.Tap(coupon.Button_Coupon_Regist);
			// An empty code gets string 104, and the button becomes enabled again. The mailbox
			// stays without a coupon entry, so no request was sent.
			Assert.Equal(StringManager.Instance.GetData(104), popupAnswer(panels));
			Engine.RunUntil(() => coupon.Button_Coupon_Regist.IsEnable(), 120);
			Assert.True(coupon.Button_Coupon_Regist.IsEnable());
			Assert.DoesNotContain("Coupon", Engine.Ask(server, "tGetMailBoxList"));
		});
	}

	[Fact]
	public void TheOptionTabsOpenInTurnAndTheConfigRadiosAreStoredAndHeardBySoundManager()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			OptionPanel option = (OptionPanel)panels.Panel_Option;
			ConfigTabPanel config = openOption<ConfigTabPanel>(panels, 0);
			// Control radio 2 stores Slide. Index 1 of vibrate, effect and BGM turns each one off.
			Engine.Tap(config.RadioGroup_Control.RadioButtonList[2]);
			Engine.Tap(config.RadioGroup_Vibrate.RadioButtonList[1]);
			Engine.Tap(config.RadioGroup_Effect.RadioButtonList[1]);
			Engine.Tap(config.RadioGroup_BGM.RadioButtonList[1]);
			// One step runs so the choices take effect before they are checked.
			EngineHost.Step();

			Assert.NotEqual(string.Empty, option.GUIText_Version.GetText());
			Assert.Equal(ControlType.Slide, PreferenceManager.Instance.UserControl);
			Assert.False(PreferenceManager.Instance.EnableVibrate);
			// The default of 1 means that a 0 can only come from the stored choice.
			Assert.Equal(0, PlayerPrefs.GetInt("EnableBGM", 1));
			AudioSource[] sources = SoundManager.Instance.gameObject.GetComponentsInChildren<AudioSource>();
			Assert.True(sources[0].mute);
			SoundManager.Instance.PlayEffect("30134");
			// With effects off, playing an effect leaves no source holding that clip.
			Assert.DoesNotContain(sources, s => s.clip != null && s.clip.name == "30134");

			foreach (BaseOption.OptionTab tab in new[] { BaseOption.OptionTab.Account, BaseOption.OptionTab.Coupon, BaseOption.OptionTab.License })
			{
				// Opening each tab closes the one before it, which relies on Account, Coupon and
				// License having consecutive values; opening Coupon, for example, closes Account.
				open(option.RadioButtonList[(int)tab], option.TabPanelList[(int)tab]);
				Engine.RunUntil(() => !option.TabPanelList[(int)tab - 1].IsOpended(), 120);
				Assert.False(option.TabPanelList[(int)tab - 1].IsOpended());
			}
		});
	}

	[Fact]
	public void TheCutSceneButtonPlaysTheCutSceneThenReopensTheOptions()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ConfigTabPanel config = openOption<ConfigTabPanel>(panels, 0);
			CutScenePanel cutScene = (CutScenePanel)panels.Panel_CutScene;
			open(config.Button_CutScene, cutScene);
			// The cut scene replaces the options panel while it plays.
			Assert.False(panels.Panel_Option.IsOpended());

			Engine.Tap(cutScene.Button_Skip);
			// Skipping reopens the options on the config tab and shows the world map's text group
			// again.
			Engine.RunUntil(() => panels.Panel_Option.IsOpended(), 300);
			Engine.RunUntil(() => config.IsOpended(), 30);
			Assert.True(config.IsOpended());
			Assert.False(cutScene.IsOpended());
			Assert.True(WorldMapGUIManager.Instance.UIGroup_Text.activeSelf);
		});
	}

	[Fact]
	public void TheNicknameChangeIsFreeOnceThenCostsDiamonds()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			AccountTabPanel account = openOption<AccountTabPanel>(panels, (int)BaseOption.OptionTab.Account);
			Engine.RunUntil(() => account.Button_Nickname_Change.IsEnable(), 120);
			// The cross coupon code is "SL" plus the account sequence padded with zeros to 8
			// characters: sequence "42" gives "SL00000042".
			Assert.Equal("SL" + UserDataManager.Instance.GetAccountSeq().PadLeft(8, '0'), account.GUIText_CrossCoupon.GetText());
			int diamonds = UserDataManager.Instance.GetDiamondCount();

			// The first change is free, so the diamond count stays the same.
			changeNickname(account, panels, "Runner02");
			Assert.Equal(StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_NICKNAME_CHANGED), popupAnswer(panels));
			Assert.Equal("Runner02", WorldMapGUIManager.Instance.Indicator_User.GUIText_Nickname.GetText());
			Assert.Equal(diamonds, UserDataManager.Instance.GetDiamondCount());

			changeNickname(account, panels, "Runner03");
			popupAnswer(panels);
			// The second change costs 10 diamonds, and the server's account info agrees.
			Assert.Equal(diamonds - 10, UserDataManager.Instance.GetDiamondCount());
			string info = Engine.Ask(server, "tGetAccountInfo");
			Assert.Contains("\"nickname\":\"Runner03\"", info);
			// The trailing comma pins the whole number, so 90 can't match inside 900.
			Assert.Contains("\"diamond\":" + (diamonds - 10) + ",", info);
		});
	}

	[Fact]
	public void AnInvalidNicknameIsRefusedWithoutARequest()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			AccountTabPanel account = openOption<AccountTabPanel>(panels, (int)BaseOption.OptionTab.Account);
			changeNickname(account, panels, "bad name!");
			// The refusal shows the same warning and guide text that NicknameUtility builds. The
			// name stays unchanged on both the client and the server.
			Assert.Equal(NicknameUtility.CreateWarningText(NicknameUtility.CheckValidNickname("bad name!"), true), popupAnswer(panels));
			Assert.Equal("Runner01", UserDataManager.Instance.GetNickName());
			Assert.Contains("\"nickname\":\"Runner01\"", Engine.Ask(server, "tGetAccountInfo"));
		});
	}

	[Fact]
	public void TheAccountResetWipesTheAccountAndGoesBackToTheNicknameOnLoginScene()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			AccountTabPanel account = openOption<AccountTabPanel>(panels, (int)BaseOption.OptionTab.Account);
			Engine.Tap(account.Button_InitAccount);
			// Confirming the popup resets the account, and the game goes back to LoginScene and
			// its nickname panel.
			popupAnswer(panels);
			Engine.RunUntil(() => Application.loadedLevelName == "LoginScene", 300);
			Engine.RunUntil(() => LoginGUIManager.Instance.PopupPanelManager.Panel_Nickname.IsOpended(), 600);

			Assert.True(LoginGUIManager.Instance.PopupPanelManager.Panel_Nickname.IsOpended());
			// After the reset, the server answers a login for "device1" with error -5.
			Assert.Contains("\"error\":-5", server.Handle(new Dictionary<string, string> { { "header", "tGetLogin" }, { "deviceid", "device1" } }));
		});
	}

	[Fact]
	public void TheCreditsTabListsTheCreditItemsAndScrollsThem()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			CreditPanel credit = openOption<CreditPanel>(panels, (int)BaseOption.OptionTab.License);
			Assert.Equal(1, credit.ScrollList.Count);
			Assert.Equal("Runner01", credit.GUIText_Nickname.GetText());
			// The condition never holds, so this is a fixed run of 90 steps for the list to
			// scroll.
			Engine.RunUntil(() => false, 90);
			// Between the two ends shows the list has scrolled without reaching the end.
			Assert.InRange(credit.ScrollList.ScrollPosition, 0.01f, 0.99f);
		});
	}

	[Fact]
	public void TheLevelUpAndUnlockNoticesShowTheirContentAndCloseOnConfirm()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			panels.OpenLevelUpPanel(10002, 5);
			Engine.RunUntil(() => panels.Panel_LevelUp.IsOpended(), 120);
			// The reward count passed in appears as "X 5".
			Assert.Equal("X 5", panels.Panel_LevelUp.GUIText_RewardCount.GetText());
			Assert.Equal(StringManager.Instance.GetData(149), panels.Panel_LevelUp.GUIText_Message.GetText());
			Engine.Tap(panels.Panel_LevelUp.Button_Confirm);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);

			panels.OpenUnlockPopupPanel("Goblie");
			Engine.RunUntil(() => panels.Panel_UnlockPanel.IsOpended(), 120);
			Assert.Equal("Goblie", panels.Panel_UnlockPanel.GUIText_UnlockItemName.GetText());
			Engine.Tap(panels.Panel_UnlockPanel.Button_Confirm);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			Assert.False(panels.Panel_UnlockPanel.IsOpended());
		});
	}

	[Fact]
	public void TheHelpOverlayLoadsTheWorldMapGuideImagesAndHidesTheCounters()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			WorldMapGUIManager worldMap = WorldMapGUIManager.Instance;
			open(worldMap.Button_Help, panels.Panel_Help);
			Assert.True(panels.Panel_Help.Image_GuideCenter.gameObject.activeSelf);
			Assert.Equal(128f, panels.Panel_Help.Image_GuideLeft.width);
			// The gold counter's text is hidden while help is open and shows again once it closes.
			Assert.False(worldMap.Counter_Gold.Text_Goods.IsVisible());

			Engine.Tap(panels.Panel_Help.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedHelpPanel(), 120);
			Assert.True(worldMap.Counter_Gold.Text_Goods.IsVisible());
		});
	}

	[Fact]
	public void AServerNoticeShowsOnEntryAndItsLinkOpensTheWebView()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// The notice is added on the server before LoginScene reloads, so entering the world
			// map again brings it up.
			server.Notices.Add(new[] { "Maintenance on Monday.", "https://game.example/notice" });
			SceneLoader.Instance.LoadLevelAsync("LoginScene");
			Engine.RunUntil(() => Application.loadedLevelName == "WorldMapScene" && WorldMapGUIManager.Instance.PopupPanelManager.Panel_Notice.IsOpended(), 1500);
			NoticePanel notice = WorldMapGUIManager.Instance.PopupPanelManager.Panel_Notice;
			Assert.Equal("Maintenance on Monday.", notice.GUIText_Message.GetText());

			// Confirm opens the web view with the notice's link.
			open(notice.Button_Confirm, notice.Panel_WebView);
			Assert.Equal("https://game.example/notice", notice.Panel_WebView.GUIText_URL.GetText());
			Engine.Tap(notice.Panel_WebView.Button_Close);
			Engine.RunUntil(() => !WorldMapGUIManager.Instance.PopupPanelManager.HasOpenedPanel(), 120);
			Assert.False(notice.IsOpended());
		});
	}

	[Fact]
	public void ALostNetworkOpensTheDiscardPanelWhichGoesBackToLoginScene()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// The coupon tap's request fails while offline. The network is back before Confirm, so
			// the login that follows can complete.
			EngineHost.Offline = true;
			Engine.Tap(WorldMapGUIManager.Instance.Button_Coupon);
			Engine.RunUntil(() => panels.Panel_DiscardNetwork.IsOpended(), 300);
			EngineHost.Offline = false;
			Engine.Tap(panels.Panel_DiscardNetwork.Button_Confirm);
			Engine.RunUntil(() => Application.loadedLevelName == "LoginScene", 120);
			Assert.Equal("LoginScene", Application.loadedLevelName);

			// The login runs again, with the pay SDK that started the first time, and one set of the persistent managers.
			Engine.RunUntil(() => Application.loadedLevelName == "WorldMapScene", 900);
			Assert.Equal("WorldMapScene", Application.loadedLevelName);
			// The range leaves out the last of the login scene's root types. Each of the others
			// must have exactly one root after the second login.
			foreach (Type manager in Scenes.LoginSceneRoots[..^1])
				Assert.Single(EngineHost.Roots(), root => root.name == manager.Name);
		});
	}
}
