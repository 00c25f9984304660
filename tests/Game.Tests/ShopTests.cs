/*
 * Plays the shop, gacha and event shop panels on the world map by tapping their buttons through
 * Engine. Each outcome is checked three ways: the popup message, the account the GameServer
 * returns for tGetAccountInfo, and UserDataManager with the world map counters. The helpers open
 * the shop or a tab and wait until it reports opened, and tapForMessage waits for the shared
 * MessagePopupPanel. Cash purchases go through the pay SDK named by the ChinaSDKMgr setting, which
 * withPaySDK puts back afterwards. Billing.AnswerPaidForTests makes the billing answer paid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using SelveLin;
using UnityEngine;
using Xunit;

public class ShopTests
{
	// The account as the server keeps it (tGetAccountInfo; the day's reward is drawn already).
	static Hashtable account(GameServer _server)
	{
		// The reply decodes to a table whose tGetAccountInfo entry is an array, and its first
		// element is the account. It is asked again at each check, so the numbers come from the
		// server rather than the client.
		string reply = Engine.Ask(_server, "tGetAccountInfo");
		return (Hashtable)((ArrayList)((Hashtable)MiniJSON.jsonDecode(reply))["tGetAccountInfo"])[0];
	}

	/// <summary>
	/// Convert.ToInt32 accepts whichever numeric type the JSON decoder produced for the value.
	/// </summary>
	static int count(GameServer _server, string _key) { return Convert.ToInt32(account(_server)[_key]); }

	/// <summary>
	/// Expected messages are built from the string table by id rather than from literal text.
	/// </summary>
	static string text(int _id) { return StringManager.Instance.GetData(_id); }

	static ShopPanel openShop(WorldMapPanelManager _panels)
	{
		Engine.Tap(WorldMapGUIManager.Instance.Button_Shop);
		// Tab 0 is the one the shop opens on, so waiting for it up to 120 frames marks the shop as
		// ready.
		Engine.RunUntil(() => _panels.Panel_Shop.TabPanelList[0].IsOpended(), 120);
		return _panels.Panel_Shop;
	}

	static GoodsShopPanel openTab(ShopPanel _shop, int _tab)
	{
		// Tabs are switched by their radio buttons, as a player would, and the cast requires the
		// tab to be a GoodsShopPanel.
		Engine.Tap(_shop.RadioButtonList[_tab]);
		Engine.RunUntil(() => _shop.TabPanelList[_tab].IsOpended(), 120);
		return (GoodsShopPanel)_shop.TabPanelList[_tab];
	}

	static BaseUIButton button(BaseShopItemController _item)
	{
		// Package and goods items keep their buttons in separate fields, so the item's type picks
		// the field, and any other subclass fails the cast.
		return (_item is PackageShopItemController) ? ((PackageShopItemController)_item).Button_Item : ((GoodsShopItemController)_item).Button_Item;
	}

	// Taps the button, then runs until the shared message popup is up with a message of its own.
	static MessagePopupPanel tapForMessage(WorldMapPanelManager _panels, BaseUIButton _button, int _maxFrames = 600)
	{
		Engine.Tap(_button);
		// The popup can already be up showing text 251, so the wait also needs a different
		// message, within _maxFrames frames.
		Engine.RunUntil(() => _panels.Panel_MessagePopup.IsOpended() && _panels.Panel_MessagePopup.GetMessage() != text(251), _maxFrames);
		return _panels.Panel_MessagePopup;
	}

	static void withPaySDK(string _sdk, Action _body)
	{
		// The old setting is saved first, so the finally block restores it even if the body
		// throws, and later tests see it unchanged.
		string saved = Environment.GetEnvironmentVariable(ChinaSDKMgr.SETTING_ENVIRONMENT);
		Environment.SetEnvironmentVariable(ChinaSDKMgr.SETTING_ENVIRONMENT, _sdk);
		try { _body(); }
		finally { Environment.SetEnvironmentVariable(ChinaSDKMgr.SETTING_ENVIRONMENT, saved); }
	}

	[Fact]
	public void TheShopTabsListTheStoreAndAGoldPackBoughtWithDiamondsAddsTheGoldTheServerCounted()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ShopPanel shop = openShop(panels);
			// Store tab 3 by fives (gold, diamonds, hourglasses), the packages of tab 4 with the "coming soon" filler.
			List<StoreDBInfo> goods = DBManager.Instance.GetStoreInfoByTabID(3);
			List<string> packages = DBManager.Instance.GetStoreInfoByTabID(4).Select(info => info.Name).ToList();
			packages.Add(string.Empty);
			// Counting down from tab 3 opens each tab from a different one. Tab t below 3 must
			// show store tab 3 items t*5 to t*5+4 (tab 1 shows items 5 to 9), and tab 3 shows the
			// tab 4 package names plus one empty filler.
			for (int tab = 3; tab >= 0; tab--)
			{
				GoodsShopPanel panel = openTab(shop, tab);
				// Inactive item objects are left out, so only the shown names are compared.
				IEnumerable<string> shown = panel.ItemList.Where(item => item.gameObject.activeSelf).Select(item => (item is GoodsShopItemController)
					? ((GoodsShopItemController)item).Text_Name.Text : ((PackageShopItemController)item).GUIText_Name.GetText());
				Assert.Equal((tab < 3) ? goods.Skip(tab * 5).Take(5).Select(info => info.Name) : packages, shown);
			}

			// Baselines come from the server before the buy, so the +5500 gold and -5 diamonds are
			// checked on the server before the client counts are compared with it.
			int gold = count(server, "gold"), diamond = count(server, "diamond");
			MessagePopupPanel popup = tapForMessage(panels, button(((GoodsShopPanel)shop.TabPanelList[0]).ItemList[1]));   // Gold 5500 for 5
			// The message is text 21, then the amount with a thousands separator (5,500), then
			// text 146.
			Assert.Equal(text(21) + "5,500" + text(146), popup.GetMessage());
			Assert.Equal(gold + 5500, count(server, "gold"));
			Assert.Equal(diamond - 5, count(server, "diamond"));
			Assert.Equal(count(server, "gold"), UserDataManager.Instance.GetGoldCount());
			Assert.Equal(count(server, "diamond"), UserDataManager.Instance.GetDiamondCount());
			// The gold counter text can follow the data a few frames late, so the test waits up to
			// 300 frames before asserting both counters.
			Engine.RunUntil(() => WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.GetText() == (gold + 5500).ToString(), 300);
			Assert.Equal((gold + 5500).ToString(), WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.GetText());
			Assert.Equal((diamond - 5).ToString(), WorldMapGUIManager.Instance.Counter_Diamond.Text_Goods.GetText());
		});
	}

	// Each pay SDK by its setting: the billing stand-in answers unpaid, the purchase ends in the "close" message
	// and its confirm gives the shop back.
	[Theory]
	[InlineData("MMPaySDK")]
	[InlineData("YTPaySDK")]
	[InlineData("JSPaySDK")]
	[InlineData("IdongjugerjiSDK")]
	public void ACashPurchaseGoesThroughTheSelectedPaySDKAndUnpaidEndsInTheCloseMessage(string _sdk)
	{
		// The setting wraps the whole world map run, so the game starts with _sdk already set.
		withPaySDK(_sdk, () => Engine.WithWorldMap(false, (server, panels) =>
		{
			GoodsShopPanel diamonds = openTab(openShop(panels), 1);
			int diamond = count(server, "diamond");
			MessagePopupPanel popup = tapForMessage(panels, button(diamonds.ItemList[0]));

			Assert.Equal(text(253), popup.GetMessage());
			// The last billing answer must be a call on this SDK's name to one of the three result
			// handlers, which shows the purchase took the selected SDK.
			Assert.Matches("^" + _sdk + @"\.(OnBillingAppResult|OnBillResult|OnPayResult)\(", Billing.Answers.Last());
			Engine.Tap(popup.Button_Confirm);
			// After Confirm the shop is usable again, and diamonds stay at the baseline on both
			// server and client.
			Engine.RunUntil(() => panels.Panel_Shop.Button_Close.IsEnable(), 120);
			Assert.True(panels.Panel_Shop.Button_Close.IsEnable());
			Assert.True(button(diamonds.ItemList[0]).IsEnable());
			Assert.Equal(diamond, count(server, "diamond"));
			Assert.Equal(diamond, UserDataManager.Instance.GetDiamondCount());
		}));
	}

	// JSPaySDK reports a paid order to the server (through JavaPaySDK, as IdongjugerjiSDK does), which confirms it: one
	// paid credit that the purchase spends.
	[Fact]
	public void APaidJSPayPurchaseIsConfirmedByTheServerAndGivesItsDiamonds()
	{
		withPaySDK("JSPaySDK", () => Engine.WithWorldMap(false, (server, panels) =>
		{
			GoodsShopPanel diamonds = openTab(openShop(panels), 1);
			int diamond = count(server, "diamond");
			// This is set before the tap so this purchase's answer is paid, and the result is text
			// 20, then 10, then text 146, with +10 diamonds on both sides.
			Billing.AnswerPaidForTests = true;
			MessagePopupPanel popup = tapForMessage(panels, button(diamonds.ItemList[0]));

			Assert.Equal(text(20) + "10" + text(146), popup.GetMessage());
			Assert.Equal(diamond + 10, count(server, "diamond"));
			Assert.Equal(diamond + 10, UserDataManager.Instance.GetDiamondCount());
		}));
	}

	[Fact]
	public void APaidPackageGoesToTheMailboxMakesTheAccountVIPAndTheVIPButtonTellsWhatVIPGives()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ShopPanel shop = openShop(panels);
			GoodsShopPanel packages = openTab(shop, 3);
			// The mail count is the baseline because the package is sent to the mailbox, not to
			// the counters.
			int mails = count(server, "mailcount");
			Billing.AnswerPaidForTests = true;
			MessagePopupPanel popup = tapForMessage(panels, button(packages.ItemList[0]));

			// The starter package and its payback box are mailed; tGetVIPExpire brought the VIP days to the board.
			Assert.StartsWith(text(172), popup.GetMessage());
			Assert.True(count(server, "mailcount") > mails);
			// The 30 VIP days have to agree on the server, the client and the VIP indicator.
			Assert.Equal(30, count(server, "vipremainday"));
			Assert.Equal(30, UserDataManager.Instance.GetRemainVIPDay());
			Assert.True(WorldMapGUIManager.Instance.Indicator_VIP.gameObject.activeSelf);
			Assert.Equal("30", WorldMapGUIManager.Instance.Indicator_VIP.Text_Day.Text);

			Engine.Tap(popup.Button_Confirm);
			// The popup is awaited closed first, or tapForMessage could return at once with the
			// purchase message still up.
			Engine.RunUntil(() => !popup.IsOpended(), 120);
			popup = tapForMessage(panels, shop.Button_VIP, 120);
			// The VIP explanation is two label strings joined by a newline.
			Assert.Equal(text((int)LabelType.VIP_MESSAGE_1) + "\n" + text((int)LabelType.VIP_MESSAGE_2), popup.GetMessage());
			Engine.Tap(popup.Button_Confirm);
			Engine.RunUntil(() => shop.Button_Close.IsEnable(), 120);
			Assert.True(shop.Button_Close.IsEnable());
		});
	}

	// The message popup answers only by its buttons: the back key leaves it up over the waiting shop, which after the
	// popup's Confirm closes by the back key.
	[Fact]
	public void TheBackKeyLeavesTheShopsMessagePopupUpAndAfterItsConfirmClosesTheShop()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ShopPanel shop = openShop(panels);
			MessagePopupPanel popup = tapForMessage(panels, shop.Button_VIP, 120);
			EngineHost.KeyDown(KeyCode.Escape);
			EngineHost.Run(1f);
			Assert.True(popup.IsOpended());

			Engine.Tap(popup.Button_Confirm);
			Engine.RunUntil(() => shop.Button_Close.IsEnable(), 120);
			// Only after Confirm has enabled the shop's close button does the back key close it,
			// and then no panel is left open.
			EngineHost.KeyDown(KeyCode.Escape);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 120);
			Assert.False(shop.IsOpended());
		});
	}

	[Fact]
	public void TheShopSendsABuyerShortOfDiamondsToTheDiamondTabAndRefusesGoldOverTheCap()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ShopPanel shop = openShop(panels);
			int gold = count(server, "gold"), diamond = count(server, "diamond");
			// Four diamonds on the client is one short of this pack's 5, so the tap moves the shop
			// to tab 1 instead of buying.
			UserDataManager.Instance.SetDiamondCount(4);
			Engine.Tap(button(((GoodsShopPanel)shop.TabPanelList[0]).ItemList[1]));   // Gold 5500 for 5
			Engine.RunUntil(() => shop.TabPanelList[1].IsOpended(), 120);
			Assert.True(shop.TabPanelList[1].IsOpended());
			Assert.False(shop.TabPanelList[0].IsOpended());

			UserDataManager.Instance.SetDiamondCount(diamond);
			// Client gold is set to 9,999,000, and the 1000 gold pack is refused with text 145.
			// Client gold and server gold and diamonds stay as they were.
			UserDataManager.Instance.SetGoldCount(9999000);
			MessagePopupPanel popup = tapForMessage(panels, button(openTab(shop, 0).ItemList[0]), 120);   // Gold 1000 for 1
			Assert.Equal(text(145), popup.GetMessage());
			Assert.False(shop.Button_Close.IsEnable());   // the gold tab still locks the shop after the refused buy
			Assert.Equal(9999000, UserDataManager.Instance.GetGoldCount());
			Assert.Equal(gold, count(server, "gold"));
			Assert.Equal(diamond, count(server, "diamond"));
		});
	}

	[Fact]
	public void TheGachaTakesTheServersCurrencyAndAFriendPointAndADiamondDrawGiveTheirRewards()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			GachaPanel gacha = panels.Panel_Gacha;
			// Client diamonds are zeroed before the gacha opens, and the asserts after opening
			// show they were reloaded from the server.
			UserDataManager.Instance.SetDiamondCount(0);
			Engine.Tap(WorldMapGUIManager.Instance.Button_Gacha);
			Engine.RunUntil(() => gacha.IsOpended(), 120);
			int diamond = count(server, "diamond"), points = count(server, "friendpoint");
			Assert.Equal(diamond, UserDataManager.Instance.GetDiamondCount());
			Assert.Equal(points, UserDataManager.Instance.GetFriendPoint());

			// Normal draw, then premium draw, each waiting up to 600 frames for Close to be
			// enabled again as the sign that the draw has finished.
			foreach (BaseUIButton draw in new[] { gacha.Button_Normal, gacha.Button_Premium })
			{
				Engine.Tap(draw);
				Engine.RunUntil(() => gacha.Button_Close.IsEnable(), 600);
			}

			// The server drew and granted; the panel took the price and ProcessGettingReward granted the same.
			Hashtable a = account(server);
			// The server's totals are net of the prices and rewards: 5 diamonds and 100 friend
			// points below the values read before the draws.
			Assert.Equal(diamond - 5, Convert.ToInt32(a["diamond"]));
			Assert.Equal(points - 100, Convert.ToInt32(a["friendpoint"]));
			foreach (var pair in new (string key, int count)[] { ("diamond", UserDataManager.Instance.GetDiamondCount()),
				("friendpoint", UserDataManager.Instance.GetFriendPoint()), ("gold", UserDataManager.Instance.GetGoldCount()),
				("runematerial", UserDataManager.Instance.GetRuneUpgradeMaterialCount()),
				("runes", UserDataManager.Instance.GetUserRuneCount(RuneType.None)) })
				Assert.Equal(a[pair.key] is ArrayList ? ((ArrayList)a[pair.key]).Count : Convert.ToInt32(a[pair.key]), pair.count);
			// The friend point label is text 22, " : " and the client's point count.
			Assert.Equal(text(22) + " : " + UserDataManager.Instance.GetFriendPoint(), gacha.GUIText_FriendPoint.GetText());
			Assert.Equal(UserDataManager.Instance.GetDiamondCount().ToString(), WorldMapGUIManager.Instance.Counter_Diamond.Text_Goods.GetText());
		});
	}

	[Fact]
	public void AFriendPointDrawTheServerFindsShortOfPointsShowsThePopup()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			Engine.Tap(WorldMapGUIManager.Instance.Button_Gacha);
			Engine.RunUntil(() => panels.Panel_Gacha.IsOpended(), 120);
			// Client points are read before the server spends them, and the refused draw must
			// leave them unchanged.
			int points = UserDataManager.Instance.GetFriendPoint();
			// Another device of the account spends the points meanwhile.
			while (count(server, "friendpoint") >= 100)
				server.Handle(new Dictionary<string, string> { { "header", "tGetGachaResult" }, { "accseq", UserDataManager.Instance.GetAccountSeq() },
					{ "certkey", UserDataManager.Instance.GetCertificationKey() }, { "gachatype", "5" }, { "count", "1" } });

			MessagePopupPanel popup = tapForMessage(panels, panels.Panel_Gacha.Button_Normal, 120);
			// The refusal message is text 22 followed by text 130.
			Assert.Equal(text(22) + text(130), popup.GetMessage());
			Assert.Equal(points, UserDataManager.Instance.GetFriendPoint());
		});
	}

	/// <summary>
	/// A horizontal drag at y 480 with one midpoint, then three frames to settle. From 260 to 700
	/// goes to the previous page and from 700 to 260 to the next, as the paging asserts show.
	/// </summary>
	static void swipe(float _fromX, float _toX)
	{
		EngineHost.TouchBegin(_fromX, 480f);
		EngineHost.TouchMove((_fromX + _toX) * 0.5f, 480f);
		EngineHost.TouchEnd(_toX, 480f);
		Engine.RunUntil(() => false, 3);
	}

	[Fact]
	public void TheEventShopPagesTheStoreTabsAndPaysForAnItemThroughThePaySDK()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			EventShopPanel shop = panels.Panel_EventShop;
			// Single throws unless exactly one EventShopItem is under the shop, so each page here
			// shows a single item.
			Func<EventShopItem> shownItem = () => shop.gameObject.GetComponentsInChildren<EventShopItem>().Single();
			Engine.Tap(WorldMapGUIManager.Instance.Button_EventShop);
			Engine.RunUntil(() => shop.IsOpended(), 120);
			// Store tabs 5 and 7 have items, tab 6 none.
			Assert.Equal("1 / 2", shop.GUIText_Paging.GetText());
			Engine.Tap(shop.Button_NextPage);
			Assert.Equal("2 / 2", shop.GUIText_Paging.GetText());
			Assert.Equal("Ten Pack", shownItem().GUIText_Name.GetText());
			swipe(260f, 700f);
			Assert.Equal("1 / 2", shop.GUIText_Paging.GetText());
			Assert.Equal("Weekend Pack", shownItem().GUIText_Name.GetText());

			MessagePopupPanel popup = tapForMessage(panels, shownItem());
			Assert.Equal(text(253), popup.GetMessage());
			Engine.Tap(popup.Button_Confirm);
			Engine.RunUntil(() => shop.Button_Close.IsEnable(), 120);
			Assert.True(shownItem().IsEnable());

			// Paid (MMPaySDK by default): tSetBuyStoreItem, and its handler drops the one-time ten-pack page. The item is
			// found by the path through the shown one of the two pages, as the console player finds it.
			swipe(700f, 260f);
			int mails = count(server, "mailcount");
			Billing.AnswerPaidForTests = true;
			// The item is looked up by its hierarchy path, which resolves to the item of the page
			// being shown.
			popup = tapForMessage(panels, GameObject.Find("WorldMapGUIManager/PopupPanelManager/Panel_EventShop/Prefab_EventShopPage(Clone)/Prefab_EventShopItem(Clone)").GetComponent<EventShopItem>());
			Assert.Equal(text(172), popup.GetMessage());
			Assert.True(count(server, "mailcount") > mails);
			Assert.True((bool)account(server)["tenpack"]);
			// A second one is refused, even for a payment confirmed.
			Engine.Ask(server, "tSetSDKCallBack_MM", "result", "1|T2|O2|pay|0");
			Engine.Ask(server, "tGetCheckOrder_MM", "tradeid", "T2");
			Assert.Contains("The Ten Pack is sold once.", Engine.Ask(server, "tSetBuyStoreItem", "itemid", "20022", "purchasetype", "Cash"));
			Engine.Tap(popup.Button_Confirm);
			Engine.RunUntil(() => shop.Button_Close.IsEnable(), 120);
			// With the ten-pack page gone, paging reads 1 / 1 and only Weekend Pack remains.
			Assert.Equal("1 / 1", shop.GUIText_Paging.GetText());
			Assert.Equal("Weekend Pack", shownItem().GUIText_Name.GetText());

			// Nor does the world map bring it back.
			EngineHost.LoadScene("WorldMapScene");
			Engine.RunUntil(() => WorldMapGUIManager.Instance.Indicator_User.GUIText_Nickname.GetText() == "Runner01", 900);
			shop = WorldMapGUIManager.Instance.PopupPanelManager.Panel_EventShop;
			Engine.Tap(WorldMapGUIManager.Instance.Button_EventShop);
			Engine.RunUntil(() => shop.IsOpended(), 120);
			Assert.Equal("1 / 1", shop.GUIText_Paging.GetText());
		});
	}
}
