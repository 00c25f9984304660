using SelveLin;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables for the world map. LoadDB parses every table under Resources/DB one
/// after another, dispatching ProgressEvent.PROGRESS with the overall percent (current out of
/// 100, exactly 100 once at the end) and then "complete"; the getters read the parsed tables.
/// The string table is not among them: it is loaded into StringManager at login.
/// </summary>
public class DBManager : DispatcherObject
{
	public static DBManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<DBManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static DBManager m_instance;

	// Table files under GameVariables.PATH_DB; characters and runes are XML, the others CSV.
	private const string TABLE_CHAR = "CharDB";
	private const string TABLE_CLOTH = "ClothDB";
	private const string TABLE_ITEM = "ItemDB";
	private const string TABLE_RUNE = "RuneDB";
	private const string TABLE_OPTION = "OptionDB";
	private const string TABLE_ZONE = "ZoneDB";
	private const string TABLE_MAP = "MapDB";
	private const string TABLE_NPC = "NPCDB";
	private const string TABLE_NOTE = "NoteDB";
	private const string TABLE_LEVEL = "LevelDB";
	private const string TABLE_MESSAGE = "MessageDB";
	private const string TABLE_STORE = "StoreDB";
	private const string TABLE_GACHA = "GachaDB";
	private const string TABLE_DAILY_QUEST = "DailyQuestDB";
	private const string TABLE_INFINITY_REWARD = "InfinityRewardDB";

	private static readonly string[] TABLE_LIST = {
		TABLE_CHAR, TABLE_CLOTH, TABLE_ITEM, TABLE_RUNE, TABLE_OPTION, TABLE_ZONE, TABLE_MAP, TABLE_NPC,
		TABLE_NOTE, TABLE_LEVEL, TABLE_MESSAGE, TABLE_STORE, TABLE_GACHA, TABLE_DAILY_QUEST, TABLE_INFINITY_REWARD
	};

	private Dictionary<string, ICollection> m_tableList;

	private IParser m_parser;
	private int m_tableIndex;
	// A CSV table takes two parse steps (CSVParser, then its table parser), an XML table one.
	private int m_stepIndex;
	private int m_stepCount;

	public DBManager()
	{
	}

	//=========================================================
	// Common Interface
	//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		m_tableList = new Dictionary<string, ICollection>();
	}

	//=========================================================
	// loading
	//---------------------------------------------------------
	public void LoadDB()
	{
		m_tableList.Clear();
		m_tableIndex = 0;
		m_stepIndex = 0;
		m_stepCount = 0;
		foreach (string tableName in TABLE_LIST)
		{
			m_stepCount += isXMLTable(tableName) ? 1 : 2;
		}

		loadTable();
	}

	private void loadTable()
	{
		string tableName = TABLE_LIST[m_tableIndex];
		TextAsset textAsset = Resources.Load(GameVariables.PATH_DB + tableName) as TextAsset;

		switch (tableName)
		{
			case TABLE_CHAR: startParser(new XMLCharDBParser(textAsset), onCompleteTable); break;
			case TABLE_RUNE: startParser(new XMLRuneDBParser(textAsset), onCompleteTable); break;
			default: startParser(new CSVParser(textAsset), onCompleteCSV); break;
		}
	}

	private IParser createTableParser(string _tableName, string[,] _grid)
	{
		switch (_tableName)
		{
			case TABLE_CLOTH: return new ClothDBParser(_grid);
			case TABLE_ITEM: return new ItemDBParser(_grid);
			case TABLE_OPTION: return new OptionDBParser(_grid);
			case TABLE_ZONE: return new ZoneDBParser(_grid);
			case TABLE_MAP: return new MapDBParser(_grid);
			case TABLE_NPC: return new NpcDBParser(_grid);
			case TABLE_NOTE: return new NoteDBParser(_grid);
			case TABLE_LEVEL: return new LevelDBParser(_grid);
			case TABLE_MESSAGE: return new MessageDBParser(_grid);
			case TABLE_STORE: return new StoreDBParser(_grid);
			case TABLE_GACHA: return new GachaDBParser(_grid);
			case TABLE_DAILY_QUEST: return new DailyQuestDBParser(_grid);
			default: return new InfinityRewardDBParser(_grid);
		}
	}

	private bool isXMLTable(string _tableName)
	{
		return _tableName == TABLE_CHAR || _tableName == TABLE_RUNE;
	}

	private void startParser(IParser _parser, EventListener _onComplete)
	{
		m_parser = _parser;
		m_parser.AddEventListener(ProgressEvent.PROGRESS, onProgressParser);
		m_parser.AddEventListener(BaseEvent.COMPLETE, _onComplete);
		m_parser.Parse();
	}

	//=========================================================
	// parser events
	//---------------------------------------------------------
	private void onProgressParser(BaseEvent _event)
	{
		ProgressEvent progressEvent = (ProgressEvent)_event;
		float stepRate = 0f;
		if (progressEvent.GetTotal() > 0)
		{
			stepRate = Mathf.Clamp01((float)progressEvent.GetCurrent() / progressEvent.GetTotal());
		}

		// 100 is kept for the end of the whole load.
		int percent = Mathf.Clamp(Mathf.FloorToInt((m_stepIndex + stepRate) * 100f / m_stepCount), 0, 99);
		DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, gameObject, percent, 100));
	}

	private void onCompleteCSV(BaseEvent _event)
	{
		++m_stepIndex;
		startParser(createTableParser(TABLE_LIST[m_tableIndex], (string[,])m_parser.GetData()), onCompleteTable);
	}

	private void onCompleteTable(BaseEvent _event)
	{
		++m_stepIndex;
		m_tableList[TABLE_LIST[m_tableIndex]] = m_parser.GetData();
		m_parser = null;

		if (++m_tableIndex < TABLE_LIST.Length)
		{
			loadTable();
		}
		else
		{
			DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, gameObject, 100, 100));
			DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, gameObject));
		}
	}

	//=========================================================
	// getters
	//---------------------------------------------------------
	public Dictionary<int, CharInfo> GetCharList()
	{
		return getTable<Dictionary<int, CharInfo>>(TABLE_CHAR);
	}

	public CharInfo GetCharInfoByID(int _id)
	{
		return getInfo(TABLE_CHAR, _id, new CharInfo(0, CharacterUnlockType.None, 0, CharacterGrade.C, string.Empty, 0, 0, 0, 0, 0, RuneGrade.C, 0, 0, string.Empty, string.Empty));
	}

	public Dictionary<int, ClothInfo> GetClothList()
	{
		return getTable<Dictionary<int, ClothInfo>>(TABLE_CLOTH);
	}

	public ClothInfo GetClothInfoByID(int _id)
	{
		return getInfo(TABLE_CLOTH, _id, emptyClothInfo());
	}

	public ClothInfo GetClothInfoByClothImageID(int _imageID)
	{
		foreach (ClothInfo clothInfo in getTable<Dictionary<int, ClothInfo>>(TABLE_CLOTH).Values)
		{
			if (clothInfo.ImageID == _imageID)
				return clothInfo;
		}
		return emptyClothInfo();
	}

	public int GetTotalClothCountByCharacter(CharacterName _name)
	{
		int characterIndex = CharacterUtility.ConvertCharacterNameToIndex(_name);
		int count = 0;
		foreach (ClothInfo clothInfo in getTable<Dictionary<int, ClothInfo>>(TABLE_CLOTH).Values)
		{
			if (clothInfo.Char == characterIndex)
				++count;
		}
		return count;
	}

	public Dictionary<int, ItemInfo> GetItemList()
	{
		return getTable<Dictionary<int, ItemInfo>>(TABLE_ITEM);
	}

	public ItemInfo GetItemInfoByID(int _id)
	{
		return getInfo(TABLE_ITEM, _id, new ItemInfo(0, 0, string.Empty, 0, 0, string.Empty, string.Empty));
	}

	/// <summary>
	/// The items of a use type (1 all modes, 2 stage, 3 endless), in file order.
	/// </summary>
	public List<ItemInfo> GetItemInfoListByUse(int _useType)
	{
		List<ItemInfo> itemInfoList = new List<ItemInfo>();
		foreach (ItemInfo itemInfo in getTable<Dictionary<int, ItemInfo>>(TABLE_ITEM).Values)
		{
			if (itemInfo.UseType == _useType)
				itemInfoList.Add(itemInfo);
		}
		return itemInfoList;
	}

	public Dictionary<int, RuneInfo> GetRuneList()
	{
		return getTable<Dictionary<int, RuneInfo>>(TABLE_RUNE);
	}

	public RuneInfo GetRuneInfoByID(int _id)
	{
		return getInfo(TABLE_RUNE, _id, new RuneInfo(0, RuneType.None, string.Empty, 0, string.Empty, string.Empty, string.Empty));
	}

	/// <summary>
	/// The rune IDs of a type (None gives every rune), sorted, in a new list.
	/// </summary>
	public List<int> GetRuneIDListByRuneType(RuneType _type)
	{
		List<int> runeIDList = new List<int>();
		foreach (RuneInfo runeInfo in getTable<Dictionary<int, RuneInfo>>(TABLE_RUNE).Values)
		{
			if (_type == RuneType.None || runeInfo.Type == _type)
				runeIDList.Add(runeInfo.ID);
		}
		runeIDList.Sort();
		return runeIDList;
	}

	public LevelInfo GetLevelInfoByLevel(int _level)
	{
		return getInfo(TABLE_LEVEL, _level, new LevelInfo(_level, 0, 0, 0, 0, 0));
	}

	public OptionInfo GetOptionInfoByID(int _id)
	{
		return getInfo(TABLE_OPTION, _id, new OptionInfo(0, string.Empty, string.Empty));
	}

	/// <summary>
	/// The zone with this number (its ID); ID 0 when there is none.
	/// </summary>
	public ZoneInfo GetZoneInfoByNumber(int _number)
	{
		return getInfo(TABLE_ZONE, _number, new ZoneInfo(0, string.Empty, 0, 0, 0));
	}

	public int GetTotalZoneCount()
	{
		return getTable<Dictionary<int, ZoneInfo>>(TABLE_ZONE).Count;
	}

	public StageInfo GetStageInfoByID(int _id)
	{
		return getInfo(TABLE_MAP, _id, new StageInfo(0, 0, 0, 0, string.Empty, string.Empty, 4, 4, 0, 0, 1.0f, 0.0f, 0.0f, 0.0f, string.Empty, string.Empty, string.Empty));
	}

	/// <summary>
	/// The waves of a zone's stage in file order; their count is the stage's star count.
	/// </summary>
	public List<StageInfo> GetStageInfoList(int _zone, int _stage)
	{
		List<StageInfo> waveList = new List<StageInfo>();
		foreach (StageInfo stageInfo in getTable<Dictionary<int, StageInfo>>(TABLE_MAP).Values)
		{
			if (stageInfo.Zone == _zone && stageInfo.Stage == _stage)
				waveList.Add(stageInfo);
		}
		return waveList;
	}

	public Dictionary<int, NPCInfo> GetNPCList()
	{
		return getTable<Dictionary<int, NPCInfo>>(TABLE_NPC);
	}

	public NPCInfo GetNPCInfoByID(int _id)
	{
		return getInfo(TABLE_NPC, _id, new NPCInfo(0, string.Empty, 0, 0, 0, 0, 0f, string.Empty, string.Empty));
	}

	public Dictionary<int, TileNoteInfo> GetNoteList()
	{
		return getTable<Dictionary<int, TileNoteInfo>>(TABLE_NOTE);
	}

	public List<MessageInfo> GetMessageInfoListByCharacterIndex(int _characterIndex)
	{
		List<MessageInfo> messageInfoList = new List<MessageInfo>();
		foreach (MessageInfo messageInfo in getTable<Dictionary<int, MessageInfo>>(TABLE_MESSAGE).Values)
		{
			if (messageInfo.CharacterIndex == _characterIndex)
				messageInfoList.Add(messageInfo);
		}
		return messageInfoList;
	}

	/// <summary>
	/// The first store row of an item in any tab; an empty row (no costs) when it is not sold.
	/// </summary>
	public StoreDBInfo GetStoreInfoByItemID(int _itemID)
	{
		foreach (List<StoreDBInfo> storeInfoList in getTable<Dictionary<int, List<StoreDBInfo>>>(TABLE_STORE).Values)
		{
			foreach (StoreDBInfo storeInfo in storeInfoList)
			{
				if (storeInfo.ItemID == _itemID)
					return storeInfo;
			}
		}
		return new StoreDBInfo(0, 0, 0, string.Empty, 0, 0f, 0, 0, 0, 0, 0);
	}

	/// <summary>
	/// A tab's rows in file order (3 shop, 4 packages, 5 to 7 event), in a new list that may be
	/// empty.
	/// </summary>
	public List<StoreDBInfo> GetStoreInfoByTabID(int _tabID)
	{
		return getList<StoreDBInfo>(TABLE_STORE, _tabID);
	}

	/// <summary>
	/// A gacha's rows (4 is the daily roulette), in a new list that may be empty.
	/// </summary>
	public List<GachaInfo> GetGachaInfoListByType(int _type)
	{
		return getList<GachaInfo>(TABLE_GACHA, _type);
	}

	public DailyQuestInfo GetDailyQuestInfoByID(int _id)
	{
		return getInfo(TABLE_DAILY_QUEST, _id, new DailyQuestInfo(0, 0, 1, CharacterName.None, string.Empty, 0, 0, 0));
	}

	/// <summary>
	/// The endless-mode rewards of a type (1 rank, 2 accumulated score), in a new list that may be
	/// empty.
	/// </summary>
	public List<InfinityRewardInfo> GetInfinityRewardInfoListByType(int _type)
	{
		return getList<InfinityRewardInfo>(TABLE_INFINITY_REWARD, _type);
	}

	//=========================================================
	// private functions
	//---------------------------------------------------------
	// A table that is not loaded (yet) reads as empty.
	private T getTable<T>(string _tableName) where T : ICollection, new()
	{
		ICollection table;
		if (m_tableList.TryGetValue(_tableName, out table))
			return (T)table;
		return new T();
	}

	private T getInfo<T>(string _tableName, int _id, T _emptyInfo)
	{
		T info;
		if (getTable<Dictionary<int, T>>(_tableName).TryGetValue(_id, out info))
			return info;
		return _emptyInfo;
	}

	private List<T> getList<T>(string _tableName, int _key)
	{
		List<T> list;
		if (getTable<Dictionary<int, List<T>>>(_tableName).TryGetValue(_key, out list))
			return new List<T>(list);
		return new List<T>();
	}

	private ClothInfo emptyClothInfo()
	{
		return new ClothInfo(0, 0, 0, string.Empty, 0, 0, 0, 0, string.Empty);
	}
}
