using SelveLin;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the chosen game from the world map to GameScene: mode, zone and stage, the waves, the
/// items and the friend taken along, and copies of the DB tables the game scene reads (it has no
/// DBManager).
/// </summary>
public class GameDataManager : DispatcherObject
{
	public static GameDataManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<GameDataManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static GameDataManager m_instance;

	//=========================================================
	// the game
	//---------------------------------------------------------
	public GameMode Mode = GameMode.Stage;
	public int ZoneNumber = 1;
	public int StageNumber = 1;

	// MapDB IDs of the waves (its length is the stage's star count), and the enemy of each wave.
	public int[] StageIDList = new int[0];
	public int[] EnemyIDList = new int[0];

	// Forms in a wave layout; StageDBParser's form count must equal it.
	public int FormCount = GameVariables.MAX_FORM_COUNT;

	// The waves' map rows (speed, lanes, rows per form), in StageIDList's order.
	public List<StageInfo> StageInfoList = new List<StageInfo>();

	// Copies of the DB tables for GameScene.
	public Dictionary<int, NPCInfo> NpcList = new Dictionary<int, NPCInfo>();
	public Dictionary<int, CharInfo> CharList = new Dictionary<int, CharInfo>();
	public Dictionary<int, TileNoteInfo> NoteList = new Dictionary<int, TileNoteInfo>();
	public Dictionary<int, ItemInfo> ItemList = new Dictionary<int, ItemInfo>();
	public Dictionary<int, RuneInfo> RuneList = new Dictionary<int, RuneInfo>();
	public Dictionary<int, ClothInfo> ClothList = new Dictionary<int, ClothInfo>();

	// The items chosen before the run.
	public List<int> UsingItemList = new List<int>();

	// The characters still locked when the run began; the world map tells those it unlocked.
	public List<int> LockedCharIDList = new List<int>();

	//=========================================================
	// the friend taken along
	//---------------------------------------------------------
	public bool IsUseFriend;
	public bool IsRandomFriend;
	public string FriendAccountSeq = string.Empty;
	public string FriendNickname = string.Empty;
	public int FriendCharID;
	public int FriendCharGrade;
	public int FriendClothID;
	public int FriendRuneID;
	public int FriendRuneRefineLevel;
	public RuneGrade FriendRuneGrade = RuneGrade.C;

	// The best friend score above the player's (-1 when none), and the friends' endless scores
	// (copied from the prepare reply's friend ranking) for GetNextRankScore.
	public int FriendUpperScore = -1;
	public List<int> FriendRankScoreList = new List<int>();

	public GameDataManager()
	{
	}

	//=========================================================
	// Common Interface
	//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// A second manager (LoginScene loaded again) leaves the first one in charge.
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	//=========================================================
	// public functions
	//---------------------------------------------------------
	public void AddUsingItem(int _itemID)
	{
		UsingItemList.Add(_itemID);
	}

	// The lowest friend score above _score, or -1 when no friend is above it.
	public int GetNextRankScore(int _score)
	{
		int next = -1;
		foreach (int score in FriendRankScoreList)
		{
			if (score > _score && (next < 0 || score < next))
				next = score;
		}
		return next;
	}
}
