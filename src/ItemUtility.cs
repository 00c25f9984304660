// Desc		: 아이템 유틸리티

using UnityEngine;

public class ItemUtility
{
	/// <summary>
	/// Creating an instance throws, so every caller goes through the static members.
	/// </summary>
	public ItemUtility () {
		throw new UnityException("Static Class");
	}

	// ID로 아이템 종류 알아내기
	public static SelveLin.ItemCategory GetItemCategoryByItemID(int _id)
	{
		// An id outside all three ranges stays None. For example, 700 is a Rune, 1050 is None
		// because it falls between 1000 and 1101, and 10003 is an Item.
		SelveLin.ItemCategory result = SelveLin.ItemCategory.None;

		if(_id <= 1000 && _id >= 501)
		{
			result = SelveLin.ItemCategory.Rune;
		}
		else if(_id <= 9999 && _id >= 1101)
		{
			result = SelveLin.ItemCategory.Cloth;
		}
		else if(_id <= 99999 && _id >= 10001)
		{
			result = SelveLin.ItemCategory.Item;
		}

		return result;
	}

	// 보상 정보에 따라서 데이터 처리
	public static void ProcessGettingReward(SelveLin.RewardInfo _rewardInfo, SelveLin.RewardGettingType _gettingType, string _rewardTitle = "")
	{
		// The category picks which branch of the second switch grants the reward. None matches no
		// case, so nothing is granted.
		SelveLin.ItemCategory itemCategory = GetItemCategoryByItemID(_rewardInfo.RewardID);
		// These tracking fields start empty. An event is sent at the end only if a location was
		// set, and the AmountType field decides which TrackEvent overload is used.
		string trackEventAction = string.Empty;
		string trackEventEvent = string.Empty;
		string trackEventLocation = string.Empty;
		string trackEventItemname = string.Empty;
		string trackEventAmountType = string.Empty;
		long trackEventAmount = 0;
		// This sets a default location and item name for each getting type. Later branches may
		// overwrite either one.
		switch (_gettingType)
		{
		case SelveLin.RewardGettingType.Gacha:
		{
			trackEventLocation = "가챠";
			trackEventItemname = _rewardTitle;
		}
			break;
		case SelveLin.RewardGettingType.DailyReward:
		{
			trackEventLocation = "일일 접속";
			trackEventItemname = "일일 접속";
		}
			break;
		case SelveLin.RewardGettingType.Letter:
		{
			trackEventLocation = "우편";
			trackEventItemname = _rewardTitle;
		}
			break;
		case SelveLin.RewardGettingType.RandomBox:
		{
			trackEventLocation = "랜덤박스";
			// Zone and stage numbers are joined with a dash; for example, zone 2 and stage 5 give
			// "2-5".
			trackEventItemname = string.Format("{0}-{1}", GameDataManager.Instance.ZoneNumber, GameDataManager.Instance.StageNumber);
		}
			break;
		}

		switch(itemCategory)
		{
		case SelveLin.ItemCategory.Item:
		{
			switch(_rewardInfo.RewardID)
			{
			case 10001:
			{
				// A negative count means "fill up to the cap". With a cap of 999 and a current
				// total of 900, the grant becomes 99.
				int cntAddGold = _rewardInfo.Count;
				if(cntAddGold < 0)
				{
					cntAddGold = GameVariables.MAX_GOLD_COUNT - UserDataManager.Instance.GetGoldCount();
				}

				// 월드맵이라면 보상 획득시 GUI 화폐 갱신.
				if(Application.loadedLevelName == "WorldMapScene")
				{
					// In the world map scene the GUI manager applies the change. In any other
					// scene the value is stored as a compensation amount and added to the saved
					// total directly.
					WorldMapGUIManager.Instance.ChangeGold(cntAddGold);
				}
				else
				{
					// 보상 데이터를 보관중인 다음 출석부 보상시 지급할 화폐 갱신.
					UserDataManager.Instance.SetCompensationGoldCount(cntAddGold);
					UserDataManager.Instance.SetGoldCount(UserDataManager.Instance.GetGoldCount() + cntAddGold);
				}
				trackEventAmountType = "골드 획득 수량";
				trackEventAction = "화폐";
				trackEventEvent = "골드";
				// The tracked amount is the absolute value of the raw count, not the fill-up
				// amount computed above, so a count of -1 is reported as 1.
				trackEventAmount = Mathf.Abs(_rewardInfo.Count);
			}
				break;
			case 10002:
			{
				// 월드맵이라면 보상 획득시 GUI 화폐 갱신.
				if(Application.loadedLevelName == "WorldMapScene")
				{
					// Diamonds have no fill-up rule. The count is passed on unchanged, even when
					// it is negative.
					WorldMapGUIManager.Instance.ChangeDiamond(_rewardInfo.Count);
				}
				else
				{
					// 보상 데이터를 보관중인 다음 출석부 보상시 지급할 화폐 갱신.
					UserDataManager.Instance.SetCompensationDiamondCount(_rewardInfo.Count);
					UserDataManager.Instance.SetDiamondCount(UserDataManager.Instance.GetDiamondCount() + _rewardInfo.Count);
				}
				trackEventAmountType = "다이아 획득 수량";
				trackEventAction = "화폐";
				trackEventEvent = "다이아";
				trackEventAmount = Mathf.Abs(_rewardInfo.Count); 
			}
				break;
			case 10003:
			{
				// The count is taken as an absolute value, so a negative count still adds stars.
				int cntAddStar = Mathf.Abs(_rewardInfo.Count);
				// 월드맵이라면 보상 획득시 GUI 화폐 갱신.
				if(Application.loadedLevelName == "WorldMapScene")
				{
					WorldMapGUIManager.Instance.ChangeStar(cntAddStar);
				}
				else
				{
					// 보상 데이터를 보관중인 다음 출석부 보상시 지급할 화폐 갱신.
					UserDataManager.Instance.SetCompensationStarCount(cntAddStar);
					UserDataManager.Instance.SetStarCount(UserDataManager.Instance.GetStarCount() + cntAddStar);
				}
				trackEventAmountType = "모래시계 획득 수량";
				trackEventAction = "화폐";
				trackEventEvent = "모래시계";
				trackEventAmount = Mathf.Abs(_rewardInfo.Count);
			}
				break;
			case 10004:
			{
				int cntAddFriendPoint = _rewardInfo.Count;
				if(cntAddFriendPoint < 0)
				{
					// This uses the same fill-up-to-cap rule as gold, here against
					// MAX_FRIEND_POINT.
					cntAddFriendPoint = GameVariables.MAX_FRIEND_POINT - UserDataManager.Instance.GetFriendPoint();
				}
				UserDataManager.Instance.AddFriendPoint(cntAddFriendPoint);
				trackEventAmountType = "우정 포인트 획득 수량";
				trackEventAction = "화폐";
				trackEventEvent = "우정포인트";
				trackEventAmount = Mathf.Abs(_rewardInfo.Count);
			}
				break;
			case 10011:
			case 10012:
			case 10013:
			case 10014:
			case 10015:
			case 10016:
			case 10017:
			case 10018:
			case 10019:
			case 10029:
			{
				int cntAddPotion = _rewardInfo.Count;
				if(cntAddPotion < 0)
				{
					// The cap applies per item id. The fill amount is the shared item cap minus
					// how many of this id the user already holds.
					cntAddPotion = GameVariables.MAX_ITEM_COUNT - UserDataManager.Instance.GetItemCountByID(_rewardInfo.RewardID);
				}
				UserDataManager.Instance.AddItem(_rewardInfo.RewardID, cntAddPotion);
				string itemName = string.Empty;
				// The name comes from DBManager in the world map scene and from GameDataManager's
				// ItemList in any other scene.
				if(Application.loadedLevelName == "WorldMapScene")
				{
					itemName = DBManager.Instance.GetItemInfoByID(_rewardInfo.RewardID).Name;
				}
				else
				{
					itemName = GameDataManager.Instance.ItemList[_rewardInfo.RewardID].Name;
				}
				trackEventAction = "아이템";
				trackEventEvent = "획득";
				// For these items the location is always replaced by the zone-stage string,
				// whatever the getting type.
				trackEventLocation = string.Format("{0}-{1}", GameDataManager.Instance.ZoneNumber, GameDataManager.Instance.StageNumber);
				trackEventItemname = itemName;
				trackEventAmount = Mathf.Abs(_rewardInfo.Count); 
			}
				break;
			case 10101:
			case 10102:
			case 10103:
			case 10104:
			{
				int cntAddMaterial = _rewardInfo.Count;
				SelveLin.ClothMaterialType materialType = SelveLin.ClothMaterialType.None;
				// Ids 10101 to 10104 map in order to the red, blue, green and purple fabric types.
				switch(_rewardInfo.RewardID)
				{
				case 10101:
					materialType = SelveLin.ClothMaterialType.RedFebric;
					break;
				case 10102:
					materialType = SelveLin.ClothMaterialType.BlueFebric;
					break;
				case 10103:
					materialType = SelveLin.ClothMaterialType.GreenFebric;
					break;
				case 10104:
					materialType = SelveLin.ClothMaterialType.PurpleFebric;
					break;
				}
				if(cntAddMaterial < 0)
				{
					cntAddMaterial = GameVariables.MAX_CLOTH_MATERIAL_COUNT - UserDataManager.Instance.GetClothMaterialCount(materialType);
				}
				UserDataManager.Instance.AddClothMaterial(materialType, cntAddMaterial);

				trackEventAction = "아이템";
				trackEventEvent = "획득";
				// The location is set again here. Gacha and letter rewards append the reward
				// title, and random boxes use zone-stage.
				switch (_gettingType)
				{
				case SelveLin.RewardGettingType.Gacha:
				{
					trackEventLocation = "가챠 - " + _rewardTitle;
				}
					break;
				case SelveLin.RewardGettingType.DailyReward:
				{
					trackEventLocation = "일일접속보상";
				}
					break;
				case SelveLin.RewardGettingType.Letter:
				{
					trackEventLocation = "우편 - " + _rewardTitle;
				}
					break;
				case SelveLin.RewardGettingType.RandomBox:
				{
					trackEventLocation = string.Format("{0}-{1}", GameDataManager.Instance.ZoneNumber, GameDataManager.Instance.StageNumber);
				}
					break;
				}
				// The item name is the enum member's name, not a display name.
				trackEventItemname = materialType.ToString();
				trackEventAmount = Mathf.Abs(_rewardInfo.Count);
			}
				break;
			case 10201:
				break;
			case 10202:
			{
				int cntAddUpgradeMaterial = _rewardInfo.Count;
				if(cntAddUpgradeMaterial < 0)
				{
					// Negative counts fill up to MAX_RUNE_UPGRADE_MATERIAL. The new total is then
					// written back with a get-plus-set.
					cntAddUpgradeMaterial = GameVariables.MAX_RUNE_UPGRADE_MATERIAL - UserDataManager.Instance.GetRuneUpgradeMaterialCount();
				}
				UserDataManager.Instance.SetRuneUpgradeMaterialCount(UserDataManager.Instance.GetRuneUpgradeMaterialCount() + cntAddUpgradeMaterial);

				trackEventAction = "아이템";
				trackEventEvent = "획득";
				switch (_gettingType)
				{
				case SelveLin.RewardGettingType.Gacha:
				{
					trackEventLocation = "가챠 - " + _rewardTitle;
				}
					break;
				case SelveLin.RewardGettingType.DailyReward:
				{
					trackEventLocation = "일일접속보상";
				}
					break;
				case SelveLin.RewardGettingType.Letter:
				{
					trackEventLocation = "우편 - " + _rewardTitle;
				}
					break;
				case SelveLin.RewardGettingType.RandomBox:
				{
					trackEventLocation = string.Format("{0}-{1}", GameDataManager.Instance.ZoneNumber, GameDataManager.Instance.StageNumber);
				}
					break;
				}
				trackEventItemname = "승급재료";
				trackEventAmount = Mathf.Abs(_rewardInfo.Count);
			}
				break;
			// Any other Item-range id is only logged; nothing is granted.
			default:
				Debug.Log (">>exception reward : " + _rewardInfo.ToString());
				break;
			}
		}
			break;
		case SelveLin.ItemCategory.Cloth:
		{
			// Cloth rewards are only logged, not granted.
			Debug.Log (">>exception reward : " + _rewardInfo.ToString());
		}
			break;
		case SelveLin.ItemCategory.Rune:
		{
			string runeName = string.Empty;
			if(Application.loadedLevelName == "WorldMapScene")
			{
				runeName = DBManager.Instance.GetRuneInfoByID(_rewardInfo.RewardID).Name;
			}
			else
			{
				runeName = GameDataManager.Instance.RuneList[_rewardInfo.RewardID].Name;
			}

			int nextSeq = -1;
			// A rune is added only when the count is positive, using the reward's sequence number.
			// A zero or negative count still reaches the tracking code below.
			if(_rewardInfo.Count > 0)
			{
				nextSeq = _rewardInfo.Seq;

				UserDataManager.Instance.AddRune
				(
					_rewardInfo.RewardID
					, _rewardInfo.Grade
					, _rewardInfo.Count
					, nextSeq
					, true
					, 0
					, 0.0f
				);
			}

			switch (_gettingType)
			{
			case SelveLin.RewardGettingType.Gacha:
			{
				trackEventLocation = "가챠 - " + _rewardTitle;
			}
				break;
			case SelveLin.RewardGettingType.DailyReward:
			{
				trackEventLocation = "일일접속보상";
			}
				break;
			case SelveLin.RewardGettingType.Letter:
			{
				trackEventLocation = "우편 - " + _rewardTitle;
			}
				break;
			case SelveLin.RewardGettingType.RandomBox:
			{
				trackEventLocation = string.Format("{0}-{1}", GameDataManager.Instance.ZoneNumber, GameDataManager.Instance.StageNumber);
			}
				break;
			}

			trackEventAction = "아이템";
			trackEventEvent = "획득";
			trackEventItemname = runeName;
			trackEventAmount = Mathf.Abs(_rewardInfo.Count); 
		}
			break;
		}

		// No event is sent when the location is empty. That happens when the getting type matched
		// none of the four cases and the branch did not set a location itself.
		if(trackEventLocation != string.Empty)
		{
			// Only the currency branches set an amount type, so they use the longer overload. All
			// other rewards use the short one.
			if(trackEventAmountType != string.Empty)
			{
				TapjoyDelegator.TrackEvent(trackEventAction, trackEventEvent, trackEventLocation, trackEventItemname, trackEventAmountType, trackEventAmount, null, 0, null, 0);		
			}
			else
			{
				TapjoyDelegator.TrackEvent(trackEventAction, trackEventEvent, trackEventLocation, trackEventItemname, trackEventAmount);				
			}
		}
	}

	public static string GetItemNameByID(int _id)
	{
		string result = string.Empty;

		// The category picks the table to read from. None and unhandled categories return the
		// empty string.
		SelveLin.ItemCategory category = GetItemCategoryByItemID(_id);
		
		switch(category)
		{
		case SelveLin.ItemCategory.Item:
		{
			// As in reward processing, DBManager is used in the world map scene and
			// GameDataManager's lists elsewhere.
			if(Application.loadedLevelName == "WorldMapScene")
			{
				result = DBManager.Instance.GetItemInfoByID(_id).Name;
			}
			else
			{
				result = GameDataManager.Instance.ItemList[_id].Name;
			}
		}
			break;
		case SelveLin.ItemCategory.Cloth:
		{
			if(Application.loadedLevelName == "WorldMapScene")
			{
				result = DBManager.Instance.GetClothInfoByID(_id).Name;
			}
			else
			{
				result = GameDataManager.Instance.ClothList[_id].Name;
			}
		}
			break;
		case SelveLin.ItemCategory.Rune:
		{
			if(Application.loadedLevelName == "WorldMapScene")
			{
				result = DBManager.Instance.GetRuneInfoByID(_id).Name;
			}
			else
			{
				result = GameDataManager.Instance.RuneList[_id].Name;
			}
		}
			break;
		}

		return result;
	}
}
