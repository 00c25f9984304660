using System;
using System.Linq;
using System.Text.Json;
using GameServerStandIn;
using SelveLin;
using UnityEngine;
using Xunit;

// Characters, outfits and runes from the hero viewer's cloth and rune buttons (jobs 13-15).
public class CollectionTests
{
	[Fact]
	public void ClosingTheCharacterPanelSavesEachChangedOutfitOneAfterAnother()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ClothPanel cloth = openClothTab(panels);
			Engine.Tap(cloth.Button_ClothList[0]);
			Engine.Tap(cloth.Button_CharacterList[1]);
			Engine.Tap(cloth.Button_ClothList[0]);
			Engine.Tap(panels.Panel_CharacterInfo.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 300);

			JsonElement characters = Engine.Send(server, "tGetAccountInfo").GetProperty("characters");
			Assert.Equal(new[] { "1:1101:False", "2:1201:True" }, characters.EnumerateArray()
				.Select(c => c.GetProperty("char").GetInt32() + ":" + c.GetProperty("clothid").GetInt32() + ":" + c.GetProperty("used").GetBoolean()).OrderBy(c => c));
			Assert.Equal(1101, UserDataManager.Instance.GetWearingClothIDByCharacter(CharacterName.Goblie));
			Assert.Equal(1201, UserDataManager.Instance.GetWearingClothIDByCharacter(CharacterName.Slime));
			// The home screen shows the selected hero again.
			Assert.NotNull(GameObject.Find("Slime(Clone)"));
		}, packet =>
		{
			// Slime opens with zone 1 cleared; both characters then own their second outfit and wear it.
			string playSeq = packet(new[] { "tSetGameStart", "mode", "Stage", "zone", "1", "stage", "3", "charindex", "1" }).GetProperty("playseq").GetString();
			packet(new[] { "tSetStageResult", "playseq", playSeq, "zone", "1", "stage", "3", "starcount", "9", "gold", "10000", "exp", "1000" });
			packet(new[] { "tSetCharacter", "charindex", "2", "goodstype", "Gold" });
			foreach (string fabric in new[] { "10101", "10101", "10101", "10102", "10102", "10102", "10102" })
				packet(new[] { "tSetBuyClothMat", "goodstype", "Diamond", "itemid", fabric });
			packet(new[] { "tSetCloth", "charindex", "1", "clothid", "1102" });
			packet(new[] { "tSetCloth", "charindex", "2", "clothid", "1202" });
			packet(new[] { "tSetCharacter", "charindex", "1", "clothid", "1102", "goodstype", "ETC" });
			packet(new[] { "tSetCharacter", "charindex", "2", "clothid", "1202", "goodstype", "ETC" });
		});
	}

	[Fact]
	public void AnOutfitIsCraftedWithBoughtFabricAndWornUntilAnotherIsPicked()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ClothPanel cloth = openClothTab(panels);
			Engine.Tap(cloth.Button_ClothList[1]);
			int fabric = UserDataManager.Instance.GetClothMaterialCount(ClothMaterialType.RedFebric);
			for (int i = 1; i <= 3; i++)
			{
				Engine.Tap(cloth.Button_PurchaseMaterial);
				Engine.RunUntil(() => cloth.GUIText_MaterialCount.GetText() == (fabric + i).ToString(), 120);
			}
			int gold = UserDataManager.Instance.GetGoldCount();
			Engine.Tap(cloth.Button_Craft);
			Engine.RunUntil(() => WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.GetText() == (gold - 1000).ToString(), 120);

			// Gold, diamonds and fabric (3 bought, 3 used) as the server counted them, on screen too; the outfit is worn.
			JsonElement account = Engine.Send(server, "tGetCurrency");
			Assert.Equal(gold - 1000, account.GetProperty("gold").GetInt32());
			Assert.Equal(account.GetProperty("gold").GetInt32(), UserDataManager.Instance.GetGoldCount());
			Assert.Equal(UserDataManager.Instance.GetGoldCount().ToString(), WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.GetText());
			Assert.Equal(account.GetProperty("diamond").GetInt32(), UserDataManager.Instance.GetDiamondCount());
			Assert.Equal(UserDataManager.Instance.GetDiamondCount().ToString(), WorldMapGUIManager.Instance.Counter_Diamond.Text_Goods.GetText());
			Assert.Equal(fabric, account.GetProperty("clothmaterial").GetProperty("10101").GetInt32());
			Assert.Equal(fabric.ToString(), cloth.GUIText_MaterialCount.GetText());
			Assert.Equal(1102, UserDataManager.Instance.GetWearingClothIDByCharacter(CharacterName.Goblie));

			// Basic worn again: the server, which only added the crafted outfit, keeps Basic on after the close.
			Engine.Tap(cloth.Button_ClothList[0]);
			// A character not owned shows its lock (Orcu: level 5) instead of a craft.
			Engine.Tap(cloth.Button_CharacterList[2]);
			Assert.Equal("Reach level \n5", WorldMapGUIManager.Instance.Selector_Character.GUIText_LockDesc1.GetText());
			Assert.False(cloth.Button_Craft.gameObject.activeSelf);
			Engine.Tap(panels.Panel_CharacterInfo.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 300);
			Assert.Equal(1101, Engine.Send(server, "tGetAccountInfo").GetProperty("characters")[0].GetProperty("clothid").GetInt32());

			// A save that the server refuses (signed in elsewhere since) opens the warning, which closes the panel.
			Engine.Tap(openClothTab(panels).Button_ClothList[1]);
			server.FindAccount(UserDataManager.Instance.GetAccountSeq()).CertKey = "elsewhere";
			Engine.Tap(panels.Panel_CharacterInfo.Button_Close);
			Engine.RunUntil(() => panels.Panel_Warning.IsOpended(), 300);
			Assert.True(panels.Panel_Warning.IsOpended());
			Assert.False(panels.Panel_CharacterInfo.IsOpended());
		});
	}

	[Fact]
	public void ACraftWithTooLittleGoldOpensTheShop()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			ClothPanel cloth = openClothTab(panels);
			Engine.Tap(cloth.Button_ClothList[1]);
			UserDataManager.Instance.SetGoldCount(999);
			Engine.Tap(cloth.Button_Craft);
			Engine.RunUntil(() => panels.Panel_Shop.IsOpended(), 300);

			Assert.True(panels.Panel_Shop.IsOpended());
			Assert.False(UserDataManager.Instance.HasClothByID(1102));
			// No craft reached the server: the fabric is still there.
			Assert.Equal(UserDataManager.Instance.GetClothMaterialCount(ClothMaterialType.RedFebric), Engine.Send(server, "tGetCurrency").GetProperty("clothmaterial").GetProperty("10101").GetInt32());
		}, packet =>
		{
			for (int i = 0; i < 3; i++)
				packet(new[] { "tSetBuyClothMat", "goodstype", "Diamond", "itemid", "10101" });
		});
	}

	[Fact]
	public void ACharacterWhoseLockIsMetIsBoughtWithGoldGivesItsRewardRuneAndStaysSelectedAfterARestart()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// The lock panel follows the roster: Ggoul's (2 runes of 3) goes when Orcu, whose level is reached, is picked.
			ClothPanel cloth = openClothTab(panels);
			GameObject lockPanel = WorldMapGUIManager.Instance.Selector_Character.Panel_Lock;
			Engine.Tap(cloth.Button_CharacterList[3]);
			Assert.True(lockPanel.activeSelf);
			Engine.Tap(cloth.Button_CharacterList[2]);
			Assert.False(lockPanel.activeSelf);

			// The character tab buys Orcu for CharDB's 2,000 gold and brings its reward rune (B. Fang Rune) in.
			Engine.Tap(panels.Panel_CharacterInfo.RadioButtonList[0]);
			CharacterPanel character = (CharacterPanel)panels.Panel_CharacterInfo.TabPanelList[0];
			int gold = UserDataManager.Instance.GetGoldCount();
			Engine.Tap(character.Button_RefineByGold);
			Engine.RunUntil(() => character.Panel_CharacterCompensation.IsOpended(), 120);
			Assert.Equal("B. Fang Rune", character.Panel_CharacterCompensation.GUIText_RuneName.GetText());
			JsonElement account = Engine.Send(server, "tGetAccountInfo");
			Assert.Equal(gold - 2000, account.GetProperty("gold").GetInt32());
			Assert.Equal(gold - 2000, UserDataManager.Instance.GetGoldCount());
			Engine.RunUntil(() => WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.GetText() == (gold - 2000).ToString(), 120);
			Assert.Equal((gold - 2000).ToString(), WorldMapGUIManager.Instance.Counter_Gold.Text_Goods.GetText());
			Assert.Equal(new[] { "1:1", "1:1", "2:1" }, account.GetProperty("runes").EnumerateArray()
				.Select(r => r.GetProperty("grade").GetInt32() + ":" + r.GetProperty("level").GetInt32()).OrderBy(r => r));

			// The rune tab lists it; Orcu is the hero on the home screen, also after a restart.
			Engine.Tap(character.Panel_CharacterCompensation.Button_Close);
			Engine.Tap(panels.Panel_CharacterInfo.RadioButtonList[2]);
			RunePanel rune = (RunePanel)panels.Panel_CharacterInfo.TabPanelList[2];
			Engine.RunUntil(() => rune.IsOpended(), 120);
			Assert.Equal("Runes (03 / 99)", rune.GUIText_RetentionCount.GetText());
			Engine.Tap(panels.Panel_CharacterInfo.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 300);
			Engine.Clear();
			Scenes.Register();
			EngineHost.LoadScene("LoginScene");
			Engine.RunUntil(() => WorldMapGUIManager.Instance != null && WorldMapGUIManager.Instance.Indicator_User.GUIText_Nickname.GetText() == "Runner01", 900);
			Assert.Equal(CharacterName.Orcu, UserDataManager.Instance.GetSelectedCharacterName());
			Assert.NotNull(GameObject.Find("Orcu(Clone)"));
		}, packet => Engine.PreparedAccount(packet).Level = 5);
	}

	[Fact]
	public void ARefineShortOfDiamondsOpensTheShopAndTheHighestRefineLevelTurnsTheRefineOff()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			CharacterPanel character = openCharacterTab(panels);
			UserDataManager.Instance.SetDiamondCount(4);
			Engine.Tap(character.Button_RefineByDiamond);
			Engine.RunUntil(() => panels.Panel_Shop.TabPanelList[1].IsOpended(), 300);
			Assert.True(panels.Panel_Shop.TabPanelList[1].IsOpended());

			// With gold Goblie reaches its highest level, 25: the master grade, and neither refine is on.
			Engine.Tap(panels.Panel_Shop.Button_Close);
			Engine.RunUntil(() => !panels.HasOpenedPanel(), 300);
			character = openCharacterTab(panels);
			Assert.Equal("24", character.GUIText_CharGrade.GetText());
			Engine.Tap(character.Button_RefineByGold);
			Engine.RunUntil(() => character.GUIText_CharGrade.GetText() == "M", 120);
			Assert.False(character.Button_RefineByGold.IsEnable());
			Assert.False(character.Button_RefineByDiamond.IsEnable());
			Assert.Equal(25, Engine.Send(server, "tGetAccountInfo").GetProperty("characters")[0].GetProperty("refine").GetInt32());
		}, packet => Engine.PreparedAccount(packet).Chars[1] = 24);
	}

	[Fact]
	public void ARuneIsEquippedImprovedWithAnotherAndExtractedForFriendPoints()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// The starter runes are red ones: the orange tab lists none of them.
			RunePanel rune = openRuneTab(panels);
			Engine.Tap(rune.RadioButton_ArrangeList[2]);
			Assert.Equal("Runes (00 / 02)", rune.GUIText_RetentionCount.GetText());
			Engine.Tap(rune.RadioButton_ArrangeList[0]);
			Assert.Equal("Runes (02 / 99)", rune.GUIText_RetentionCount.GetText());
			Engine.Tap(rune.RadioButton_ItemList[0]);
			Engine.Tap(rune.Panel_RuneDetailsInfo.Button_Equipped);
			Engine.RunUntil(() => UserDataManager.Instance.GetUserRuneSeqByCharacter(CharacterName.Goblie) > 0 && !rune.Panel_RuneDetailsInfo.IsOpended(), 120);
			long worn = UserDataManager.Instance.GetUserRuneSeqByCharacter(CharacterName.Goblie);

			// The worn rune is improved with the other one: same grade, so the table's rate, for its price.
			Engine.Tap(rune.Button_Improve);
			Engine.Tap(rune.RadioButton_ItemList[1 - UserDataManager.Instance.GetUserRuneIndexBySeq(worn, RuneType.None)]);
			Assert.Equal("Success rate : 100 %", rune.Panel_RuneImprove.GUIText_RuneImprovePercent.GetText());
			Assert.Equal("300", rune.Panel_RuneImprove.Text_Price.Text);
			int gold = UserDataManager.Instance.GetGoldCount();
			Engine.Tap(rune.Panel_RuneImprove.Button_Improve);
			Engine.RunUntil(() => rune.Panel_Result.IsOpended(), 120);
			Assert.Equal("C. Fang Rune Lv.2", rune.Panel_Result.GUIText_RuneName.GetText());
			JsonElement account = Engine.Send(server, "tGetAccountInfo");
			Assert.Equal(new[] { worn + ":2:1" }, account.GetProperty("runes").EnumerateArray()
				.Select(r => r.GetProperty("seq").GetInt64() + ":" + r.GetProperty("level").GetInt32() + ":" + r.GetProperty("char").GetInt32()));
			Assert.Equal(gold - 300, account.GetProperty("gold").GetInt32());
			Assert.Equal(gold - 300, UserDataManager.Instance.GetGoldCount());
			Assert.Equal(1, UserDataManager.Instance.GetUserRuneCount(RuneType.None));
			Assert.Equal(worn, UserDataManager.Instance.GetUserRuneSeqByCharacter(CharacterName.Goblie));

			// Taken off, it is extracted for the friend points of a grade C rune at level 2.
			Engine.Tap(rune.Panel_Result.Button_Confirm);
			Engine.Tap(rune.Button_Release);
			Engine.RunUntil(() => UserDataManager.Instance.GetUserRuneSeqByCharacter(CharacterName.Goblie) <= 0, 120);
			int points = UserDataManager.Instance.GetFriendPoint();
			Engine.Tap(rune.RadioButton_ItemList[0]);
			Engine.Tap(rune.Panel_RuneDetailsInfo.Button_Extract);
			Engine.Tap(panels.Panel_MessagePopup.Button_Confirm);
			Engine.RunUntil(() => UserDataManager.Instance.GetUserRuneCount(RuneType.None) == 0, 120);
			Assert.Equal(points + 20, Engine.Send(server, "tGetCurrency").GetProperty("friendpoint").GetInt32());
			Assert.Equal(points + 20, UserDataManager.Instance.GetFriendPoint());

			// The encyclopedia lists the seven runes in grades C, B and A, twelve a page.
			Engine.Tap(panels.Panel_MessagePopup.Button_Confirm);
			Engine.Tap(rune.Button_RuneEncyclopedia);
			Engine.Tap(rune.RadioButton_ItemList[1]);
			Assert.Equal("1 / 2", rune.GUIText_Page.GetText());
			Assert.Equal("B. Fang Rune", rune.Panel_RuneEncyclopedia.GUIText_RuneName.GetText());
		});
	}

	[Fact]
	public void ExtractingIsRefusedWhenTheFriendPointsWouldReachTheCap()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// 29,990 friend points and 10 more from the rune would reach the cap: only a notice shows, no packet goes.
			RunePanel rune = openRuneTab(panels);
			UserDataManager.Instance.AddFriendPoint(29990 - UserDataManager.Instance.GetFriendPoint());
			Engine.Tap(rune.RadioButton_ItemList[0]);
			Engine.Tap(rune.Panel_RuneDetailsInfo.Button_Extract);
			Engine.RunUntil(() => panels.Panel_MessagePopup.IsOpended(), 120);

			Assert.Equal(StringManager.Instance.GetData(209), panels.Panel_MessagePopup.GetMessage());
			Engine.Tap(panels.Panel_MessagePopup.Button_Confirm);
			Engine.RunUntil(() => rune.Panel_RuneDetailsInfo.IsOpended(), 120);
			Assert.Equal(2, Engine.Send(server, "tGetAccountInfo").GetProperty("runes").GetArrayLength());
			Assert.Equal(2, UserDataManager.Instance.GetUserRuneCount(RuneType.None));
		});
	}

	[Fact]
	public void AFailedImproveEatsTheMaterialAndTheGoldAndTheImprovePanelReopensWithTheFailureCounted()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			// The worn grade A rune fed a grade C one: 8 % (0.8 x 0.1), which the seeded draw misses.
			RunePanel rune = openRuneTab(panels);
			Engine.Tap(rune.Button_Improve);
			Engine.Tap(rune.RadioButton_ItemList[UserDataManager.Instance.GetUserRuneIndexBySeq(2, RuneType.None)]);
			Assert.Equal("Success rate : 8 %", rune.Panel_RuneImprove.GUIText_RuneImprovePercent.GetText());
			JsonElement account = tapForResult(server, rune, rune.Panel_RuneImprove.Button_Improve, false, "A. Fang Rune Lv.1", 900);

			// The material is gone all the same, on the server and here.
			Assert.Equal(new[] { "1:3:1", "3:1:1" }, runes(account));
			Assert.Equal(2, UserDataManager.Instance.GetUserRuneCount(RuneType.None));

			// The improve panel comes back, and the next material adds the failure's 5 %.
			Engine.Tap(rune.Panel_Result.Button_Confirm);
			Engine.RunUntil(() => rune.Panel_RuneImprove.IsOpended(), 120);
			Engine.Tap(rune.RadioButton_ItemList[UserDataManager.Instance.GetUserRuneIndexBySeq(3, RuneType.None)]);
			Assert.Equal(" + 5 %", rune.Panel_RuneImprove.GUIText_RuneFailedPercent.GetText());
		}, packet =>
		{
			// No packet raises a rune's grade.
			Account a = Engine.PreparedAccount(packet);
			a.Runes[1].Grade = 3;
			a.Runes[1].Char = 1;
			a.Grant(a.Runes[1].ID, 1, 1);
		}, 1);
	}

	[Fact]
	public void ARuneAtItsHighestLevelIsUpgradedAGradeForGoldAndMaterial()
	{
		Engine.WithWorldMap(false, (server, panels) =>
		{
			RunePanel rune = openRuneTab(panels);
			Engine.Tap(rune.Button_Upgrade);
			RuneUpgradePanel upgrade = rune.Panel_RuneUpgrade;
			Engine.RunUntil(() => upgrade.IsOpended(), 120);
			Assert.Equal("Material : 50 / 50", upgrade.GUIText_Material.GetText());
			Assert.Equal("Success rate : 28 %", upgrade.GUIText_SuccessRate.GetText());
			Assert.Equal("3,000", upgrade.Text_Price.Text);
			JsonElement account = tapForResult(server, rune, upgrade.Button_Upgrade, true, "B. Fang Rune Lv.1", 3000);

			// The seeded draw hits: grade B from level 1, for the table's material too.
			Assert.Equal(new[] { "1:2:1", "2:1:1" }, runes(account));
			Assert.Equal(0, account.GetProperty("runematerial").GetInt32());
			Assert.Equal(0, UserDataManager.Instance.GetRuneUpgradeMaterialCount());
			Assert.Equal(RuneGrade.B, UserDataManager.Instance.GetUserRuneInfoBySeq(1).Grade);

			// Back on the rune tab, the rune at level 1 is to be improved again, no longer upgraded.
			Engine.Tap(rune.Panel_Result.Button_Confirm);
			Engine.RunUntil(() => !rune.Panel_Result.IsOpended() && rune.Button_Improve.IsEnable(), 120);
			Assert.True(rune.Button_Improve.IsEnable());
			Assert.False(rune.Button_Upgrade.IsEnable());
		}, packet =>
		{
			// No packet gives a level 10 rune or 50 material at once.
			Account a = Engine.PreparedAccount(packet);
			a.Runes[1].Level = 10;
			a.Runes[1].Char = 1;
			a.RuneMaterial = 50;
		}, 5);
	}

	// The button's improve or upgrade: the result panel shows the rune and whether it worked, and the price went on
	// the server and here either way. Returns the server's account.
	static JsonElement tapForResult(GameServer _server, RunePanel _rune, BaseUIButton _button, bool _success, string _name, int _price)
	{
		int gold = UserDataManager.Instance.GetGoldCount();
		Engine.Tap(_button);
		Engine.RunUntil(() => _rune.Panel_Result.IsOpended(), 120);
		Assert.Equal(_success, _rune.Panel_Result.Image_Success.gameObject.activeSelf);
		Assert.Equal(!_success, _rune.Panel_Result.Image_Failed.gameObject.activeSelf);
		Assert.Equal(_name, _rune.Panel_Result.GUIText_RuneName.GetText());
		JsonElement account = Engine.Send(_server, "tGetAccountInfo");
		Assert.Equal(gold - _price, account.GetProperty("gold").GetInt32());
		Assert.Equal(gold - _price, UserDataManager.Instance.GetGoldCount());
		return account;
	}

	// The server's runes as seq:grade:level.
	static string[] runes(JsonElement _account)
	{
		return _account.GetProperty("runes").EnumerateArray().Select(r => r.GetProperty("seq").GetInt64() + ":" + r.GetProperty("grade").GetInt32() + ":" + r.GetProperty("level").GetInt32()).OrderBy(r => r).ToArray();
	}

	static RunePanel openRuneTab(WorldMapPanelManager _panels)
	{
		Engine.Tap(WorldMapGUIManager.Instance.Selector_Character.Button_Rune);
		RunePanel rune = (RunePanel)_panels.Panel_CharacterInfo.TabPanelList[2];
		Engine.RunUntil(() => rune.IsOpended(), 120);
		return rune;
	}

	// The hero viewer's cloth button opens the character tab.
	static CharacterPanel openCharacterTab(WorldMapPanelManager _panels)
	{
		Engine.Tap(WorldMapGUIManager.Instance.Selector_Character.Button_Cloth);
		CharacterPanel character = (CharacterPanel)_panels.Panel_CharacterInfo.TabPanelList[0];
		Engine.RunUntil(() => character.IsOpended(), 120);
		return character;
	}

	// The character tab's cloth button leads to the outfits.
	static ClothPanel openClothTab(WorldMapPanelManager _panels)
	{
		Engine.Tap(openCharacterTab(_panels).Button_Cloth);
		ClothPanel cloth = (ClothPanel)_panels.Panel_CharacterInfo.TabPanelList[1];
		Engine.RunUntil(() => cloth.IsOpended(), 120);
		return cloth;
	}
}
