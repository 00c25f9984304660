/*
 * Loads one full account reply into the UserDataManager singleton and checks the fields and
 * lookups it fills, then the rules for characters the player does not own. The reply is written
 * with single quotes and converted to double quotes before MiniJSON decodes it into the Hashtable
 * that SetAccountData takes. Later steps change the same instance, so the asserts depend on their
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;
using Xunit;

public class UserDataManagerTests
{
	/// <summary>
	/// One tGetAccountInfo entry carrying every section the loader reads: currencies, items,
	/// characters, clothes, runes, stages, the infinity record and the rune refine table.
	/// </summary>
	const string AccountReply = "{'tGetAccountInfo':[{'error':0,'accseq':'1001','nickname':'Runner','freenickname':1,'tutorial':true," +
		"'level':7,'exp':120,'gold':5000,'diamond':40,'star':12,'friendpoint':300,'runematerial':9,'runerefinecount':2,'vipremainday':3," +
		"'items':{'10011':4,'10029':1},'clothmaterial':{'10102':6}," +
		"'characters':[{'char':1,'used':false,'refine':3,'clothid':1102},{'char':2,'used':true,'refine':1}]," +
		"'clothes':[{'clothid':1101,'grade':1},{'clothid':1102,'grade':2},{'clothid':1201,'grade':1}]," +
		"'runes':[{'seq':501,'id':30001,'grade':2,'level':4,'char':2,'suboptid':11,'suboptvalue':2.5},{'seq':502,'id':30002,'grade':1,'level':0}]," +
		"'stages':[{'zone':1,'stage':1,'star':2},{'zone':1,'stage':2,'star':1},{'zone':2,'stage':1,'star':3}],'lastplayzone':2,'lastplaystage':1," +
		"'infinity':{'highscore':15000,'accumscore':60000,'rank':4,'maxgold':700,'rankpercent':1.5}," +
		"'runerefine':[{'grade':2,'level':4,'gold':800,'material':2,'rate':55.5,'failfix':5,'fp':40}]}]}";

	[Fact]
	public void TheAccountLoadFillsTheAccountAndPreviewsFollowTheRules()
	{
		Engine.Clear();
		new GameObject("UserDataManager").AddComponent<UserDataManager>();
		UserDataManager user = UserDataManager.Instance;

		Assert.True(user.SetAccountData((Hashtable)MiniJSON.jsonDecode(AccountReply.Replace('\'', '"'))));

		Assert.Equal("1001", user.GetAccountSeq());
		Assert.Equal("Runner", user.GetNickName());
		Assert.True(user.IsFreeChangeNickname());
		Assert.True(user.IsCompleteTutorial());
		Assert.Equal(7, user.GetLevel());
		Assert.Equal(5000, user.GetGoldCount());
		Assert.Equal(40, user.GetDiamondCount());
		Assert.Equal(12, user.GetStarCount());
		Assert.Equal(300, user.GetFriendPoint());
		Assert.Equal(9, user.GetRuneUpgradeMaterialCount());
		Assert.Equal(3, user.GetRemainVIPDay());
		Assert.Equal(4, user.GetItemCountByID(10011));
		Assert.Equal(1, user.GetItemCountByID(10029));
		Assert.Equal(6, user.GetClothMaterialCount(ClothMaterialType.BlueFebric));

		Assert.Equal(new List<CharacterName> { CharacterName.Goblie, CharacterName.Slime }, user.GetCharacterNameList());
		// The selected character comes from the entry whose used flag is true, char 2 here, not
		// from the first entry in the list.
		Assert.Equal(CharacterName.Slime, user.GetSelectedCharacterName());
		Assert.Equal(3, user.GetUserCharacterInfoByName(CharacterName.Goblie).RefineLevel);
		Assert.Equal(1102, user.GetWearingClothIDByCharacter(CharacterName.Goblie));
		Assert.Equal(2, user.GetUserClothRefineGradeByClothID(1102));

		// RuneType.None counts both runes in the reply.
		Assert.Equal(2, user.GetUserRuneCount(RuneType.None));
		Assert.Equal(501, user.GetUserRuneSeqByCharacter(CharacterName.Slime));
		Assert.Equal(CharacterName.Slime, user.GetWornCharacterByRuneSeq(501));
		// Rune 502 has no char field, so it reads as worn by nobody.
		Assert.Equal(CharacterName.None, user.GetWornCharacterByRuneSeq(502));
		Assert.Equal(2.5f, user.GetWearingRuneInfoByCharacter(CharacterName.Slime).SubOptionInfoList[0].Value);
		// The refine table is looked up by grade and level; the reply's grade 2, level 4 row is
		// found as RuneGrade.B at 4.
		Assert.Equal(800, user.GetRuneRefineInfo(RuneGrade.B, 4).NeededGold);
		Assert.Equal(2, user.GetRuneRefineCount());

		Assert.Equal(2, user.GetClearStageInfo(1, 1).StarCount);
		// An uncleared stage still returns an info object, with zero stars.
		Assert.Equal(0, user.GetClearStageInfo(3, 1).StarCount);
		Assert.Equal(3, user.GetClearStageCount());
		// The last cleared zone and stage, 2 and 1, match the zone 2 stage 1 entry, the last one
		// in the stage list.
		Assert.Equal(2, user.GetLastClearZoneNumber());
		Assert.Equal(1, user.GetLastClearStageNumber());
		Assert.Equal(2, user.GetLastPlayZoneNumber());
		// The reply's single infinity record is what comes back both for GameDifficulty.Diamond
		// and as the high-score record.
		Assert.Equal(15000, user.GetInfinityRecordByDifficulty(GameDifficulty.Diamond).Score);
		Assert.Equal(4, user.GetInfinityRecordByHighScore().Ranking);
		Assert.Equal(60000, user.GetAccumulateScoreByInfinity());

		// A character the player does not own is selected without being owned; it wears its first cloth.
		user.SetSelectCharacterByName(CharacterName.Orcu);
		Assert.False(user.HasCharacterByName(CharacterName.Orcu));
		Assert.Equal(0, user.GetUserCharacterInfoByName(CharacterName.Orcu).RefineLevel);
		Assert.Equal(1301, user.GetWearingClothIDByCharacter(CharacterName.Orcu));

		// Crafting a first cloth makes the character owned.
		user.SetSelectCharacterByName(CharacterName.Ggoul);
		user.AddClothByID(1402, 1);
		Assert.Equal(1, user.GetUserCharacterInfoByName(CharacterName.Ggoul).RefineLevel);

		// CharacterInfoPanel's cleanup on close: characters below RefineLevel 1 go, with their clothes.
		foreach (CharacterName name in user.GetCharacterNameList())
			if (user.GetUserCharacterInfoByName(name).RefineLevel < 1) user.RemoveCharacter(name);
		// Orcu, never owned and still at RefineLevel 0, is removed; Ggoul stays because crafting
		// raised it to 1.
		Assert.Equal(new List<CharacterName> { CharacterName.Goblie, CharacterName.Slime, CharacterName.Ggoul }, user.GetCharacterNameList());
		// Removing characters leaves the crafted cloth 1402 in the account.
		Assert.True(user.HasClothByID(1402));

		// A reply without the account leaves everything as it was.
		Assert.False(user.SetAccountData(null));
		Assert.Equal(5000, user.GetGoldCount());
	}
}
