using System.Collections.Generic;
using System.Linq;
using SelveLin;
using UnityEngine;
using Xunit;

public class DBManagerTests
{
	// Loads the shipped tables; the percents the manager reported are added to _percents.
	public static DBManager LoadTables(List<int> _percents)
	{
		DBManager dbManager = new GameObject("DBManager").AddComponent<DBManager>();
		bool completed = false;
		dbManager.AddEventListener(ProgressEvent.PROGRESS, delegate(BaseEvent e)
		{
			ProgressEvent progress = (ProgressEvent)e;
			Assert.Equal(100, progress.GetTotal());
			_percents.Add(progress.GetCurrent());
		});
		dbManager.AddEventListener(BaseEvent.COMPLETE, delegate { completed = true; });
		DBManager.Instance.LoadDB();
		Engine.RunUntil(() => completed);
		Assert.True(completed);
		return dbManager;
	}

	[Fact]
	public void TheShippedTablesLoadWithOverallProgressIntoTheGetters()
	{
		Engine.Clear();
		List<int> percents = new List<int>();
		DBManager db = LoadTables(percents);

		// Progress only grows and reaches 100 once, as the last report.
		Assert.Equal(percents.OrderBy(p => p), percents);
		Assert.Equal(100, percents.Last());
		Assert.Single(percents, 100);
		Assert.True(percents.Count > 30);

		// Characters (XML): all seven, with their unlock rules and every option.
		Assert.Equal(Enumerable.Range(1, 7), db.GetCharList().Keys);
		Assert.Equal(CharacterUnlockType.MinimunLevel, db.GetCharInfoByID(3).UnlockType);
		Assert.Equal(CharacterGrade.A, db.GetCharInfoByID(7).Grade);
		Assert.Equal(new[] { 7, 3 }, db.GetCharInfoByID(7).IncreaseOptionValueList.Keys);
		Assert.Equal(0, db.GetCharInfoByID(1101).ID);

		// Outfits: by ID, by texture ID, per character; a missing ID reads as an empty outfit.
		Assert.Equal(10101, db.GetClothInfoByID(1302).FebricItemID);
		Assert.Equal(1702, db.GetClothInfoByClothImageID(702).ID);
		Assert.Equal(2, db.GetTotalClothCountByCharacter(CharacterName.Griffong));
		Assert.Empty(db.GetClothInfoByID(1103).OptionList);

		// Items: the text's NN is a line break; the use lists the start panels show.
		Assert.Contains("\n", db.GetItemInfoByID(10014).Desc);
		Assert.Equal(new[] { 10011, 10012, 10013 }, db.GetItemInfoListByUse(GameVariables.ITEM_USE_TYPE_FOR_ALL_MODE).Select(i => i.ID));
		Assert.Equal(new[] { 10016, 10017 }, db.GetItemInfoListByUse(GameVariables.ITEM_USE_TYPE_FOR_INFINITY_MODE).Select(i => i.ID));

		// Runes (XML) and options.
		Assert.Equal(Enumerable.Range(501, 7), db.GetRuneIDListByRuneType(RuneType.None));
		Assert.Equal(new[] { 504 }, db.GetRuneIDListByRuneType(RuneType.Green_Time));
		Assert.Equal(2f, db.GetRuneInfoByID(501).OptionIncreaseValueList[RuneGrade.B]);
		Assert.Equal("Gold +%v%", db.GetOptionInfoByID(3).Des);

		// Zones and stages: the wave count of a stage is its star count.
		Assert.Equal(2, db.GetTotalZoneCount());
		Assert.Equal("Rune Caves", db.GetZoneInfoByNumber(2).Name);
		Assert.Equal(0, db.GetZoneInfoByNumber(3).ID);
		Assert.Equal(2, db.GetStageInfoList(1, 3).Count);
		Assert.Equal(new[] { 11, 12, 13, 14, 15 }, db.GetStageInfoList(2, 3).Select(s => s.ID));
		Assert.Equal(0.07f, db.GetStageInfoByID(7).HoleTilePercent, 4);
		Assert.Equal("Cave King", db.GetNPCInfoByID(db.GetStageInfoByID(15).NPC_ID).Name);
		Assert.Equal(2, db.GetMessageInfoListByCharacterIndex(7).Count);

		// Store: tab 3 in shop order; a tab list is the caller's own copy; an unsold item has no
		// costs.
		List<StoreDBInfo> shop = db.GetStoreInfoByTabID(3);
		Assert.Equal(Enumerable.Range(20001, 14), shop.Select(s => s.ItemID));
		shop.Clear();
		Assert.Equal(14, db.GetStoreInfoByTabID(3).Count);
		Assert.Empty(db.GetStoreInfoByTabID(6));
		Assert.Equal(2, db.GetStoreInfoByItemID(10103).CostDia);
		Assert.Equal(0, db.GetStoreInfoByItemID(99999).ItemID);

		// Gacha, daily quests, endless rewards.
		Assert.Equal(8, db.GetGachaInfoListByType(4).Select(g => g.Reward).Distinct().Count());
		Assert.Equal(CharacterName.Goblie, db.GetDailyQuestInfoByID(4).LimitCharacter);
		Assert.Equal(10003, db.GetDailyQuestInfoByID(4).Reward.RewardID);
		Assert.Equal("5p", db.GetInfinityRewardInfoListByType(1)[2].Rank);
		Assert.Single(db.GetInfinityRewardInfoListByType(2)[0].RewardList);

		// Every wave has its layout file: one line per depth, form x tile numeric cells.
		foreach (StageInfo stageInfo in Enumerable.Range(1, 15).Select(db.GetStageInfoByID))
		{
			string[] lines = (Resources.Load(GameVariables.PATH_STAGE_DB + stageInfo.ID) as TextAsset).text.Trim().Split('\n');
			Assert.Equal(stageInfo.Length, lines.Length);
			Assert.All(lines, l => Assert.Equal(stageInfo.FormCount * stageInfo.TileCount, l.Split(',').Count(c => c.IsNumeric())));
		}
	}
}
