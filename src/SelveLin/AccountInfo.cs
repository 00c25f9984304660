/*
 * Value-type records hold account, stage, character, cloth, rune, mail, ranking, friend and tile
 * data, each with a constructor of defaultable arguments and a ToString that builds bracketed
 * diagnostic text. They carry no behaviour beyond filling and formatting fields. AccountGameInfo
 * embeds an AccountGoodsInfo as LevelInfo and fills it field by field instead of calling its
 * constructor. Copying any of these structs copies their fields, but the Dictionary and List
 * fields still point at the same collection in every copy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SelveLin
{
    /// <summary>
    /// Because every constructor parameter is optional, new AccountGoodsInfo() with no arguments
    /// runs the struct's zero-initializer, not this constructor, and leaves ClothMaterialList null;
    /// passing at least one argument runs the constructor and allocates the dictionary.
    /// </summary>
    public struct AccountGoodsInfo
    {
        public int			Level;
		public int			Exp;
        public int          Gold;
		public int			Star;
        public int          Diamond;
        public int          FriendPoint;
        public int          RewardID;
        public int          RewardCount;
        public int          Seq;
        public int          AccumulatePlayCount;
        public int          RuneUpgradeMaterialCount;
        public RuneGrade    RuneClass;
        /// <summary>
        /// Both times start at the device's local clock when the constructor runs, not at any
        /// server-supplied value.
        /// </summary>
        public DateTime     LastHourglassRechargeTime;
        public DateTime     ServerTime;

        /// <summary>
        /// Reference field inside a struct: a copy of AccountGoodsInfo shares this dictionary, so
        /// adding a material through one copy is visible through the others.
        /// </summary>
        public Dictionary<ClothMaterialType, int>   ClothMaterialList;

        /// <summary>
        /// Argument order puts friend points before the play count, the reverse of
        /// AccountGameInfo's constructor, so positional calls must not be copied between the two.
        /// </summary>
        public AccountGoodsInfo( int _level = 0, int _exp = 0, int _gold = 0, int _star = 0, int _diamond = 0, int _fPoint = 0, int _accumPlayCount = 0 )
        {
            Level = _level;
            Exp = _exp;
            Gold = _gold;
            Star = _star;
            Diamond = _diamond;
            FriendPoint = _fPoint;

            RewardID = 0;
            RewardCount = 0;

            Seq = 0;

            AccumulatePlayCount = _accumPlayCount;
            RuneUpgradeMaterialCount = 0;
            RuneClass = RuneGrade.C;

            LastHourglassRechargeTime = DateTime.Now;

            ServerTime = DateTime.Now;

            ClothMaterialList = new Dictionary<ClothMaterialType, int>();
        }

        public override string ToString()
        {
			// Only some fields are printed; RewardCount, rune data, times and cloth materials are
			// left out. For Level 3 and RewardID 5 with Seq 2 the text contains "Level(3)" and
			// "RewardID(5 - 2)".
			string ret = "[Level(" + Level + ") exp(" + Exp + ") gold(" + Gold + ") star(" + Star + ") diamond(" + Diamond + ") FriendPoint(" + FriendPoint + ") accumPlay(" + AccumulatePlayCount + ") " ;
            ret += "RewardID(" + RewardID + " - " + Seq + ") " ;
            ret += "]";

            return ret;
        }
    }

    public struct AccountGameInfo
    {
        /// <summary>
        /// The account sequence is held as a string here, while friend records use a string
        /// FriendAccountSeq too.
        /// </summary>
        public string       AccSeq;
        public string       Nickname;
        public AccountGoodsInfo LevelInfo;
        public int          FriendCount;
        public bool         IsWroteReview;
        public bool         IsFreeChangeNickname;
        public bool         IsCompleteTutorial;
        public bool         IsUsedIAP;
        public bool         IsPurchasedTenPack;
        public int          RuneRefineCount;
        public DateTime     ServerTime;

        public int			Item1Count;
        public int			Item2Count;
        public int			Item3Count;
        public int			Item4Count;
        public int			Item5Count;
        public int			Item6Count;
        public int			Item7Count;
        public int			Item8Count;
        public int			Item9Count;
        public int			Item10Count;

        /// <summary>
        /// The constructor routes level, currency and play-count arguments into the nested
        /// LevelInfo rather than into fields of this struct; _friendPoint comes after
        /// _accumPlayCount, unlike AccountGoodsInfo's constructor.
        /// </summary>
        public AccountGameInfo( string      _accSeq = "", string _nickname = "", int _friendCount = 0, bool _isWroteReview = false, bool _isFreeChange = false, bool _isCompleteTutorial = false, bool _isUsedIAP = false, bool _isPurchasedTenPack = false, int  _level = 0, int _exp = 0, int _gold = 0, int _star = 0, int _diamond = 0, int _accumPlayCount = 0, int _friendPoint = 0, int _runeRefCount = 0, int _runeUpgradeMatCount = 0, int _item1Count = 0, int _item2Count = 0, int _item3Count = 0, int _item4Count = 0, int _item5Count = 0, int _item6Count = 0, int _item7Count = 0, int _item8Count = 0, int _item9Count = 0, int _item10Count = 0 )
        {
            AccSeq = _accSeq;
            Nickname = _nickname;

            FriendCount = _friendCount;
            IsWroteReview = _isWroteReview;
            IsFreeChangeNickname = _isFreeChange;
            IsCompleteTutorial = _isCompleteTutorial;
            IsUsedIAP = _isUsedIAP;
            IsPurchasedTenPack = _isPurchasedTenPack;

            // Under C#'s definite-assignment rules for struct constructors, every field of
            // LevelInfo must be assigned here before LevelInfo counts as assigned, so a field
            // added to AccountGoodsInfo also needs a line in this block.
            LevelInfo.Level = _level;
            LevelInfo.Exp = _exp;
            LevelInfo.Gold = _gold;
            LevelInfo.Star = _star;
            LevelInfo.Diamond = _diamond;
            LevelInfo.FriendPoint = _friendPoint;
            LevelInfo.AccumulatePlayCount = _accumPlayCount;

            LevelInfo.RewardID = 0;
            LevelInfo.RewardCount = 0;

            LevelInfo.Seq = 0;

            LevelInfo.RuneClass = RuneGrade.C;

            LevelInfo.LastHourglassRechargeTime = DateTime.Now;

            LevelInfo.ServerTime = DateTime.Now;

            // Each AccountGameInfo built through this constructor gets its own empty dictionary,
            // the same starting state AccountGoodsInfo's constructor gives.
            LevelInfo.ClothMaterialList = new Dictionary<ClothMaterialType, int>();
            
            LevelInfo.RuneUpgradeMaterialCount = _runeUpgradeMatCount;
            RuneRefineCount = _runeRefCount;

            Item1Count = _item1Count;
            Item2Count = _item2Count;
            Item3Count = _item3Count;
            Item4Count = _item4Count;
            Item5Count = _item5Count;
            Item6Count = _item6Count;
            Item7Count = _item7Count;
            Item8Count = _item8Count;
            Item9Count = _item9Count;
            Item10Count = _item10Count;

            ServerTime = DateTime.Now;
        }

        public override string ToString()
        {
			string ret = "[<UserGameInfo> " ;
			ret += "AccountSeq(" + AccSeq + ") " ;
            // The free-change flag adds "EnableFreeChange" only when true and nothing otherwise,
            // and the nested LevelInfo text is embedded whole.
            ret += "Nickname(\"" + Nickname + "\" - " + ((IsFreeChangeNickname) ? "EnableFreeChange" : string.Empty) + " / FriendCount(" + FriendCount + ") / " + LevelInfo.ToString() + " / " + ") ";
            // The ten item counts print in field order, comma separated, so a position in this
            // list maps to ItemNCount.
            ret += "ItemCount(" + Item1Count.ToString() + ", " + Item2Count.ToString() + ", " + Item3Count.ToString() + ", " + Item4Count.ToString() + ", " + Item5Count.ToString() + ", " + Item6Count.ToString() + ", " + Item7Count.ToString() + ", " + Item8Count.ToString() + ", " + Item9Count.ToString() + ", " + Item10Count.ToString() + ")" ;
            ret += "]";

            return ret;
        }
    }

    public struct AccountSessionInfo
    {
        /// <summary>
        /// ToString below only reports whether this key is set, never its value.
        /// </summary>
        public string CertificationKey;

        public AccountSessionInfo( string _certKey = "" )
        {
            CertificationKey = _certKey;
        }

        public override string ToString ()
        {
            string ret = "[<UserSessionInfo> ";
            // For a null or empty key this gives "[<UserSessionInfo> CertKey(empty)]".
            ret += "CertKey(" + (string.IsNullOrEmpty(CertificationKey) ? "empty" : "set") + ")";
            ret += "]";

            return ret;
        }
    }

    public struct AccountDailyEventInfo
    {
        public bool         HasDailyCompensate;

        /// <summary>
        /// The argument name differs from the field it sets; it fills HasDailyCompensate.
        /// </summary>
        public AccountDailyEventInfo( bool _hasDailyEvent = false )
        {
            HasDailyCompensate = _hasDailyEvent;
        }

        public override string ToString ()
        {
            string ret = "[<UserDailyEvent> ";
            // bool.ToString yields "True" or "False", so the text reads "[<UserDailyEvent>
            // HasEvent(True)]".
            ret += "HasEvent(" + HasDailyCompensate.ToString () + ")";
            ret += "]";

            return ret;
        }
    }

    public struct AccountPackageEventInfo
    {
        public bool         HasPackageEvent;

        public AccountPackageEventInfo( bool _hasPackageEvent = false )
        {
            HasPackageEvent = _hasPackageEvent;
        }

        public override string ToString ()
        {
            string ret = "[<UserTimeEvent> ";
            // The label says UserTimeEvent although the struct holds the package-event flag;
            // anything matching on log text must use this label.
            ret += "HasEvent(" + HasPackageEvent + ")";
            ret += "]";

            return ret;
        }
    }

    public struct AccountNoticeInfo
    {
        public int          Order;
        public string       Message;
        public string       URL;

        public AccountNoticeInfo( int _order = 0, string _msg = "", string _url = "" )
        {
            Order = _order;
            Message = _msg;
            URL = _url;
        }

        public override string ToString ()
        {
            // Order 2 with message "Hi" and no URL prints "[<2> Msg(Hi) URL()]".
            string ret = "[<" + Order + "> ";
            ret += "Msg(" + Message + ") URL(" + URL + ")";
            ret += "]";

            return ret;
        }
    }

    public struct AccountStageInfo
    {
		public int			Zone;
		public int			Stage;
        public int          StarCount;

        public AccountStageInfo( int _zone = 0, int _stage = 0, int _starCount = 0 )
        {
            Zone = _zone;
            Stage = _stage;
            StarCount = _starCount;
        }

        public override string ToString ()
        {
			// Zone 2, stage 7 and three stars print as "[<2 - 7> StarCount(3)]".
			string ret = "[<" + Zone.ToString() + " - " + Stage.ToString() + "> " ;
            ret += "StarCount(" + StarCount.ToString () + ")";
            ret += "]";

            return ret;
        }
    }

    public struct AccountCharacterInfo
    {
        public CharacterName  Name;
        public bool         IsUsed;
        public int          RefineGrade;
        public int          ClothID;
        public int          MaterialCount;

        public AccountCharacterInfo( CharacterName _name = CharacterName.None, bool _used = false, int _refineGrade = 0, int _clothID = 0, int _materialCount = 0 )
        {
            Name = _name;
            IsUsed = _used;
            RefineGrade = _refineGrade;
            ClothID = _clothID;
            MaterialCount = _materialCount;
        }

        public override string ToString ()
        {
            // RefineGrade is shown with an "Lv." label, so a grade of 4 reads "(Lv. 4)".
            string ret = "[<" + Name.ToString() + " (Lv. " + RefineGrade.ToString() + ")> " ;
            ret += "clothID(" + ClothID.ToString() + ") " ;
            ret += "used(" + IsUsed.ToString() + ") " ;
            ret += "Material Count(" + MaterialCount.ToString() + ")" ;
            ret += "]";

            return ret;
        }
    }

    public struct AccountClothInfo
    {
        public int          ClothID;
        public CharacterName  CharName;
        public int          RefineGrade;
        public bool         IsUsed;

        public AccountClothInfo( int _id = 0, CharacterName _name = CharacterName.None, int _refineGrade = 0, bool _isUsed = false )
        {
            ClothID = _id;
            CharName = _name;
            RefineGrade = _refineGrade;
            IsUsed = _isUsed;
        }

        public override string ToString ()
        {
            // Cloth 10 at refine grade 1 worn by a character prints "[<10(1) - " followed by the
            // CharacterName enum name and "> Used(True)]" or "Used(False)".
            string ret = "[<" + ClothID.ToString() + "(" + RefineGrade.ToString() + ") - " + CharName.ToString() + "> " ;
            ret += "Used(" + IsUsed.ToString() + ")" ;
            ret += "]";

            return ret;
        }
    }

    public struct AccountRuneInfo
    {
        /// <summary>
        /// The constructor's int argument widens into this long field; the default -1 marks a
        /// record built without a sequence.
        /// </summary>
        public long                 Seq;
        public int                  RuneID;
        public RuneGrade            Grade;
        public int                  RefineLevel;
        /// <summary>
        /// Reference field: the list is created in the constructor, and struct copies share it, so
        /// editing sub-options through one copy changes them for all.
        /// </summary>
        public List<OptionValueInfo> SubOptionList;
        public CharacterName        CharName;

        /// <summary>
        /// As with the other structs, new AccountRuneInfo() without arguments skips this body,
        /// leaving Seq at 0 instead of -1 and SubOptionList null.
        /// </summary>
        public AccountRuneInfo( int _seq = -1, int _runeID = 0, RuneGrade _grade = RuneGrade.C, int _refineLv = 0, CharacterName _name = CharacterName.None )
        {
            Seq = _seq;
            RuneID = _runeID;
            Grade = _grade;
            RefineLevel = _refineLv;
            CharName = _name;
            SubOptionList = new List<OptionValueInfo>();
        }

        public override string ToString ()
        {
            // Rune 7, grade C, refine 2 and Seq 15 print as "[<7(C - 2) - " plus the character
            // name and "> Seq(15)]".
            string ret = "[<" + RuneID.ToString() + "(" + Grade.ToString() + " - " + RefineLevel.ToString() + ") - " + CharName.ToString() + "> Seq(" + Seq.ToString() + ")]";

            return ret;
        }
    }

    public struct AccountMailBoxInfo
    {
        /// <summary>
        /// The default -1 from the constructor tells a freshly built record apart from a real
        /// sequence.
        /// </summary>
        public int          Seq;
        public string       Sender_NickName;
        public int          ItemID;
        public int          Count;

        /// <summary>
        /// Starts at the local time of construction.
        /// </summary>
        public DateTime     ValidTime;

        public AccountMailBoxInfo( int _seq = -1, string _nickname = "", int _itemID = 0, int _count = 0 )
        {
            Seq = _seq;

            Sender_NickName = _nickname;

            ItemID = _itemID;
            Count = _count;

            ValidTime = DateTime.Now;
        }

        public override string ToString ()
        {
            string ret = "[<(" + Seq + ") from(" + Sender_NickName + ")> " ;
            // ValidTime prints with the current culture's default date and time format, so the
            // text varies by device locale.
            ret += "ItemID(" + ItemID + ") Count(" + Count + ") ValidTime(" + ValidTime.ToString() + ")]";

            return ret;
        }
    }

    public struct AccountInfinityRankInfo
    {
        public int      HighScore;
        public int      AccumulateScore;
        public int      Rank;
        public int      MaxGold;
        public float    RankPerPercent;

        /// <summary>
        /// Unlike the other structs, every argument here is required, so the only way to get
        /// defaults is new AccountInfinityRankInfo() with all fields zero.
        /// </summary>
        public AccountInfinityRankInfo( int _highScore, int _accumulateScore, int _rank, int _maxGold, float _percent )
        {
            HighScore = _highScore;
            AccumulateScore = _accumulateScore;
            Rank = _rank;
            MaxGold = _maxGold;
            RankPerPercent = _percent;
        }

        public override string ToString ()
        {
            string ret = "<Infinity Rank Info> Score(" + HighScore + " / " + AccumulateScore + ") " ;

            ret += "MaxGold(" + MaxGold.ToString() + ") " ;

            // RankPerPercent prints as stored with a "%" sign and is not scaled; rank 12 at 3.5
            // shows "Rank(12 / 3.5%)".
            ret += "Rank(" + Rank + " / " + RankPerPercent + "%)";

            return ret;
        }        

    }

    public struct AccountFriendInfo
    {
        public string       FriendAccountSeq;
        public string       Nickname;
        public CharacterName  SelectedCharacter;
		public DateTime		LastActivityDateTime;
		public DateTime    	UseableDateTime;
        public int          Level;
        public int          CharRefineGrade;
        public int          ClothID;
        public int          ClothGrade;
        public int          RuneID;
        public RuneGrade    FriendRuneGrade;
        public int          FriendRuneLevel;
        public FriendRelationShipType Type;

        /// <summary>
        /// The account key is the one required argument; the rune grade has no parameter and is
        /// always set to C, whatever rune ID and level are passed.
        /// </summary>
        public AccountFriendInfo( string _accID, int _level = 0, string _nickname = "", CharacterName _charName = CharacterName.None, int _charRefineGrade = 0, int _clothID = 0, int _clothGrade = 0, int _runeID = 0, int _runeLevel = 0, FriendRelationShipType _type = FriendRelationShipType.None )
        {
            FriendAccountSeq = _accID;

            Level = _level;
            Nickname = _nickname;

            SelectedCharacter = _charName;
            CharRefineGrade = _charRefineGrade;

            ClothID = _clothID;
            ClothGrade = _clothGrade;
            
			RuneID = _runeID;
			FriendRuneGrade = RuneGrade.C;
            FriendRuneLevel = _runeLevel;

            Type = _type;

			// Both times start at the device's local clock at construction.
			UseableDateTime = DateTime.Now;
			LastActivityDateTime = DateTime.Now;
        }

        public override string ToString ()
        {
            string ret = "<Friend Info(" + Nickname + " - " + FriendAccountSeq + "Lv " + Level.ToString() + ")> " ;

            ret += "Character(" + SelectedCharacter.ToString() + " - Lv." + CharRefineGrade.ToString() + ") " ;

            ret += "Cloth(" + ClothID + " [" + ClothGrade + "]) Rune(" + RuneID + "[" + FriendRuneGrade + "])";

			// ToLongDateString drops the time of day and follows the current culture, so two times
			// on the same day print identically.
			ret += "LastActivityDateTime(" + LastActivityDateTime.ToLongDateString() + ") UseableDateTime(" + UseableDateTime.ToLongDateString() + ")";

            return ret;
        }
    }

    /// <summary>
    /// A tile type paired with a weight stored as a fraction.
    /// </summary>
    public struct ActionCompensableTileInfo
    {
        public TileType Type;
        public float    NormalizePercent;

        public ActionCompensableTileInfo( TileType _type, float _normalize )
        {
            Type = _type;
            NormalizePercent = _normalize;
        }

        public override string ToString ()
        {
            // NormalizePercent is stored as a fraction and scaled by 100 only for display: 0.25
            // prints as "25%". A stored 25 would print as "2500%".
            string ret = Type.ToString() + "(" + NormalizePercent * 100f + "%)";

            return ret;
        }
    }
}
