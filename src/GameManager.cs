using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

/// <summary>
/// Runs one run of GameScene from GameDataManager's choices. It loads the waves' layouts behind
/// the loading panel (or, in endless mode, generates the first wave), counts down 3, 2, 1, 0 and
/// dispatches "game start". Then rows of tiles (one wall per row, from a pool) come toward the
/// hero at GetMoveSpeed(); the hero changes lane and jumps from the chosen control, and the tile
/// under it scores, heals, hurts or drops it. Combo, fever ("fever start"/"fever finish"), notes,
/// waves with their enemy and its skill, the options of the items, rune and friend, HP and the
/// time limit follow GameVariables. The back key pauses ("game pause"; "game start" resumes).
/// With no HP left the continue panel offers the run again (for diamonds, or free with a friend
/// taken along). The run stops on Success (past the last wave), TimeUp, Fall or Die: the finish
/// panel shows it, its close sends the result, then a cleared stage's random boxes open as chests
/// and the world map comes back.
/// </summary>
public class GameManager : DispatcherObject
{
	public static GameManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				// Looked up lazily in the scene; stays null outside GameScene.
				m_instance = FindObjectOfType<GameManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static GameManager m_instance;

	private const string PREV_SCENE = "WorldMapScene";
	private const string PACKET_STAGE_RESULT = "tSetStageResult";
	private const string PACKET_INFINITY_RESULT = "tSetInfinityResult";
	private const string PACKET_CONTINUE = "tSetContinue";

	// The tables give no points: score and gold per source.
	private const int SCORE_SILVER_STAR = 10;
	private const int SCORE_GOLD_STAR = 20;
	private const int SCORE_RAINBOW_STAR = 50;
	private const int SCORE_HEART = 10;
	private const int SCORE_ROLL_CAVE = 30;
	private const int SCORE_FEVER_TILE = 10;
	private const int SCORE_PER_MAX_COMBO = 10;
	private const int GOLD_SILVER_COIN = 1;
	private const int GOLD_GOLD_COIN = 5;
	private const int GOLD_RAINBOW_COIN = 10;
	private const int GOLD_FEVER_TILE = 1;

	// The hero's jump (per second) and fall (per second squared), in tile units.
	private const float JUMP_SPEED = 6.0f;
	private const float GRAVITY = -20.0f;

	// The options (OptionDB o_id).
	private const int OPTION_VITALITY = 1;
	private const int OPTION_SHIELD = 2;
	private const int OPTION_GREED = 3;
	private const int OPTION_MAGNET = 4;
	private const int OPTION_SLOW = 5;
	private const int OPTION_SCORE = 6;
	private const int OPTION_WISDOM = 7;
	private const int OPTION_HEAL = 8;
	private const int OPTION_FEVER = 9;
	private const int OPTION_GUARD = 10;

	private static readonly TileType[] ENEMY_SKILL_TILES = { TileType.EnemySkill_Stone, TileType.EnemySkill_Gear, TileType.EnemySkill_Spear,
		TileType.EnemySkill_Cylinder, TileType.EnemySkill_Bomb };

	public BackgroundController Background;
	public Wall[] WallList;

	private GameGUIManager m_gui;
	private GameState m_gameState;
	private bool m_isPause;
	private EndType m_endType;
	// While the continue panel is open: the continue chosen on it (empty when none); null otherwise.
	private string m_continueType;
	// At the finish: the result is sent (or the run quit), so the next close leads to the world map.
	private bool m_isBackToWorldMap;

	// The track: every row of the run (the start row first; in stage mode the finish row last).
	private List<TileType[]> m_rowList = new List<TileType[]>();
	private List<int> m_waveStartList = new List<int>();
	private int m_tileCount;
	private int m_finishRow;
	private int m_firstShownRow;
	private int m_currentRow;
	private float m_distance;
	private float m_speedRate;
	private float m_speedUpTime;

	// The hero.
	private BaseCharacter m_character;
	private IUXController m_controller;
	private float m_horizontalValue;
	private int m_lane;
	private int m_targetLane;
	private float m_height;
	private float m_velocityY;
	private int m_jumpCount;
	private bool m_isFalling;
	private float m_hp;
	private float m_maxHP;
	private float m_remainTime;

	// The score.
	private BaseScoreAndGoldInfo m_scoreInfo;
	private int m_combo;
	private int m_maxCombo;
	private float m_comboRemainTime;
	private int m_feverTileCount;
	private float m_feverRemainTime;
	private int m_currentWave;
	private int m_gettingItemCount;

	private List<ActivatedOptionInfo> m_optionList = new List<ActivatedOptionInfo>();
	// The items and runes whose options raise the gold (Greed) and the exp (Wisdom), for the finish.
	private Dictionary<int, RuneGrade> m_itemIDListForGold = new Dictionary<int, RuneGrade>();
	private Dictionary<int, RuneGrade> m_itemIDListForExp = new Dictionary<int, RuneGrade>();

	// The wave's notes, the one to meet next and the time left for them.
	private List<NoteType> m_noteList = new List<NoteType>();
	private int m_noteIndex;
	private float m_noteRemainTime;

	private int m_npcID;
	private float m_skillRemainTime;

//=========================================================
// Common Interface
//---------------------------------------------------------
	private void Start()
	{
		m_gui = GameGUIManager.Instance;
		m_gameState = GameState.Ready;
		m_isPause = false;
		m_scoreInfo = new BaseScoreAndGoldInfo();

		GameDataManager gameData = GameDataManager.Instance;
		bool isStage = (gameData.Mode == GameMode.Stage);
		m_remainTime = isStage ? GameVariables.GAME_TIME_FOR_STAGE_MODE : GameVariables.GAME_TIME_FOR_INFINITY_MODE;
		m_speedRate = isStage ? gameData.StageInfoList[0].Speed : GameVariables.INFINITY_DIAMOND_BASE_SPEED;

		createOptions();
		createCharacter();

		m_gui.Initialize(m_optionList.Count);
		m_gui.SetHP(m_hp, m_maxHP);
		m_gui.SetRemainTime(m_remainTime);
		m_gui.PopupPanelManager.AddEventListener("continue", onContinue);
		m_gui.PopupPanelManager.AddEventListener("quit", onQuit);
		m_gui.PopupPanelManager.AddEventListener("close", onClosePanel);
		m_gui.PopupPanelManager.AddEventListener("continue diamond", onSelectContinue);
		m_gui.PopupPanelManager.AddEventListener("continue free", onSelectContinue);
		m_gui.PopupPanelManager.Panel_Finish.AddEventListener("finish scene", onFinishScene);
		m_gui.PopupPanelManager.Panel_Compensation.AddEventListener("finish scene", onFinishScene);

		Background.Initialize();
		if (isStage)
			Background.SetBackground(gameData.ZoneNumber, gameData.StageNumber);
		else
			Background.SetBackground(1, 1);

		SoundManager.Instance.PlayBGM(GameVariables.SOUND_BGM_GAME);

		StartCoroutine(loadRun());
	}

	private void Update()
	{
		if (m_gameState != GameState.Game)
			return;

		if (Input.GetKeyDown(KeyCode.Escape) && !m_isPause && !m_gui.PopupPanelManager.HasOpenedPanel())
		{
			m_isPause = true;
			m_gui.PopupPanelManager.OpenPausePanel();
			DispatchEvent(new GameEvent("game pause", gameObject));
			return;
		}
		if (m_isPause)
			return;

		float deltaTime = Time.deltaTime;
		processInput();
		updateOptions(deltaTime);
		updateTimers(deltaTime);
		moveCharacter(deltaTime);
		moveTrack(deltaTime);
		checkTile();

		if (m_gameState == GameState.Game)
		{
			if (m_character.transform.localPosition.y < GameVariables.FALL_DOWN_HEIGHT)
				endRun(EndType.Fall);
			else if (m_hp <= 0f)
				openContinue();
			else if (m_remainTime <= 0f)
				endRun(EndType.TimeUp);
		}
	}

	public override void OnDestroy()
	{
		if (m_gui != null)
		{
			m_gui.PopupPanelManager.RemoveEventListener("continue", onContinue);
			m_gui.PopupPanelManager.RemoveEventListener("quit", onQuit);
			m_gui.PopupPanelManager.RemoveEventListener("close", onClosePanel);
			m_gui.PopupPanelManager.RemoveEventListener("continue diamond", onSelectContinue);
			m_gui.PopupPanelManager.RemoveEventListener("continue free", onSelectContinue);
		}
		endRequest();

		base.OnDestroy();
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public GameState GetGameState() { return m_gameState; }
	public bool IsPause() { return m_isPause; }
	public EndType GetEndType() { return m_endType; }
	public int GetCurrentWave() { return m_currentWave; }
	public int GetGettingItemCount() { return m_gettingItemCount; }
	public int GetSelectedBGForInfinity() { return Background.GetSelectedBGForInfinity(); }

	// No option lengthens the combo window.
	public float GetExtraComboRemainTime() { return 0f; }

	/// <summary>
	/// The wave's speed (the map row's, or the endless one rising every CHECK_TIME_FOR_SPEED_UP)
	/// on MIN_SPEED, slowed by the Slow option, between MIN_SPEED and MAX_SPEED.
	/// </summary>
	public float GetMoveSpeed()
	{
		float speed = GameVariables.MIN_SPEED * m_speedRate * (1f - getOptionValue(OPTION_SLOW) * 0.01f);
		return Mathf.Clamp(speed, GameVariables.MIN_SPEED, GameVariables.MAX_SPEED);
	}

	public int GetBaseScore()
	{
		BaseScoreAndGoldInfo info = m_scoreInfo;
		return info.Score_SilverStar + info.Score_GoldStar + info.Score_RainbowStar + info.Score_Heart + info.Score_SilverCoin + info.Score_GoldCoin
			+ info.Score_RainbowCoin + info.Score_RollCave + info.Score_PhysicsDamage + info.Score_FeverTile;
	}

	public int GetBonusScore()
	{
		return m_scoreInfo.Score_MaxCombo;
	}

	public int GetTotalCoinCount()
	{
		return m_scoreInfo.Coin_SilverCoin + m_scoreInfo.Coin_GoldCoin + m_scoreInfo.Coin_RainbowCoin + m_scoreInfo.Coin_FeverTile;
	}

	/// <summary>
	/// SCALE_EXP of the score, raised by the Wisdom option.
	/// </summary>
	public int GetExperience()
	{
		return Mathf.FloorToInt((GetBaseScore() + GetBonusScore()) * GameVariables.SCALE_EXP * (1f + getOptionValue(OPTION_WISDOM) * 0.01f));
	}

//=========================================================
// private functions : loading
//---------------------------------------------------------
	private IEnumerator loadRun()
	{
		// The panels start (and reset) in this first frame; the loading panel comes in after them.
		yield return null;

		GamePanelManager panels = m_gui.PopupPanelManager;
		panels.OpenLoadingPanel();

		GameDataManager gameData = GameDataManager.Instance;
		m_rowList.Add(null);
		if (gameData.Mode == GameMode.Stage)
		{
			for (int i = 0; i < gameData.StageIDList.Length; i++)
			{
				yield return StartCoroutine(loadWave(gameData.StageIDList[i], gameData.StageInfoList[i].Length));
				panels.SetLoadingPercent((i + 1) * 100f / (gameData.StageIDList.Length + 1));
			}
			m_finishRow = m_rowList.Count;
			m_rowList.Add(createRow(TileType.Finish));
		}
		else
		{
			m_tileCount = GameVariables.INFINITY_DIAMOND_TILE_COUNT;
			m_finishRow = -1;
			generateWave();
		}
		m_rowList[0] = createRow(TileType.Start);

		initializeTrack();
		panels.SetLoadingPercent(100f);

		StartCoroutine(countDown());
	}

	/// <summary>
	/// Once the open panel (loading or continue) has gone: 3, 2, 1, START; the first one starts
	/// the run.
	/// </summary>
	private IEnumerator countDown()
	{
		GamePanelManager panels = m_gui.PopupPanelManager;
		while (panels.HasOpenedPanel())
			yield return null;

		panels.OpenCountDownPanel();
		for (int count = 3; count >= 0; count--)
		{
			panels.SetCountDown(count);
			yield return new WaitForSeconds(1f);
		}
		panels.ClosePanel();

		if (m_gameState == GameState.Ready)
			startGame();
	}

	/// <summary>
	/// A wave's file DB/Stage/&lt;MapDB id&gt; holds FormCount forms of lanes side by side per row;
	/// its rows follow the forms one after another, each from its nearest row.
	/// </summary>
	private IEnumerator loadWave(int _stageID, int _length)
	{
		CSVParser csvParser = new CSVParser(Resources.Load(GameVariables.PATH_STAGE_DB + _stageID) as TextAsset);
		yield return StartCoroutine(parse(csvParser));

		string[,] grid = (string[,])csvParser.GetData();
		StageDBParser stageParser = new StageDBParser(grid, GameDataManager.Instance.FormCount, _length);
		yield return StartCoroutine(parse(stageParser));

		m_waveStartList.Add(m_rowList.Count);
		foreach (TileType[,] form in (List<TileType[,]>)stageParser.GetData())
		{
			m_tileCount = form.GetLength(0);
			for (int depth = 0; depth < form.GetLength(1); depth++)
			{
				TileType[] row = new TileType[m_tileCount];
				for (int lane = 0; lane < m_tileCount; lane++)
					row[lane] = form[lane, depth];
				m_rowList.Add(row);
			}
		}
	}

	private IEnumerator parse(IParser _parser)
	{
		bool isComplete = false;
		_parser.AddEventListener(BaseEvent.COMPLETE, delegate { isComplete = true; });
		_parser.Parse();
		while (!isComplete)
			yield return null;
	}

	/// <summary>
	/// An endless wave: INFINITY_DIAMOND_COLUMN_COUNT rows whose tiles are holes, traps or stars by
	/// the wave's chances, with a time recharge, a rainbow and a random box at their rows.
	/// </summary>
	private void generateWave()
	{
		int wave = m_waveStartList.Count;
		float holePercent = Mathf.Min(GameVariables.INFINITY_DIAMOND_HOLE_PERCENT + GameVariables.INFINITY_DIAMOND_HOLE_CHANGE_PERCENT * wave, GameVariables.INFINITY_DIAMOND_MAX_HOLE_PERCENT);
		float trapPercent = Mathf.Min(GameVariables.INFINITY_DIAMOND_TRAP_PERCENT + GameVariables.INFINITY_DIAMOND_TRAP_CHANGE_PERCENT * wave, GameVariables.INFINITY_DIAMOND_MAX_TRAP_PERCENT);
		float colorPercent = Mathf.Min(GameVariables.INFINITY_DIAMOND_COLOR_PERCENT + GameVariables.INFINITY_DIAMOND_COLOR_CHANGE_PERCENT * wave, GameVariables.INFINITY_DIAMOND_MAX_COLOR_PERCENT);

		m_waveStartList.Add(m_rowList.Count);
		for (int column = 0; column < GameVariables.INFINITY_DIAMOND_COLUMN_COUNT; column++)
		{
			TileType[] row = new TileType[m_tileCount];
			for (int lane = 0; lane < m_tileCount; lane++)
			{
				float value = Random.value;
				if (value < holePercent)
					row[lane] = TileType.Hole;
				else if (value < holePercent + trapPercent)
					row[lane] = TileType.Trap;
				else if (value < holePercent + trapPercent + colorPercent)
					row[lane] = TileType.GoldStar;
				else
					row[lane] = TileType.Normal;
			}

			int special = Random.Range(0, m_tileCount);
			if (column == GameVariables.INFINITY_DIAMOND_RECHARGE_COLUMN && Random.value < GameVariables.INFINITY_DIAMOND_RECHARGE_PERCENT)
				row[special] = TileType.Recharge_Infinity;
			else if (column == GameVariables.INFINITY_DIAMOND_RAINBOW_COLUMN)
				row[special] = TileType.Rainbow;
			else if (column == GameVariables.INFINITY_DIAMOND_RANDOMBOX_COLUMN && Random.value < GameVariables.INFINITY_DIAMOND_RANDOMBOX_PERCENT)
				row[special] = TileType.RandomBox;

			m_rowList.Add(row);
		}
	}

	private TileType[] createRow(TileType _type)
	{
		TileType[] row = new TileType[m_tileCount];
		for (int lane = 0; lane < m_tileCount; lane++)
			row[lane] = _type;
		return row;
	}

//=========================================================
// private functions : the run
//---------------------------------------------------------
	private void initializeTrack()
	{
		m_distance = 0f;
		m_currentRow = 0;
		m_firstShownRow = 0;
		for (int row = 0; row < WallList.Length; row++)
			showRow(row);
		for (int row = 0; row <= GameVariables.TILE_INDEX_FOR_TRAP_ON; row++)
			effectOnRow(row);
		placeWalls();

		m_lane = m_targetLane = m_tileCount / 2;
		m_character.transform.localPosition = new Vector3(laneX(m_lane), 0f, 0f);

		m_controller = m_gui.CreateController();
		m_controller.AddEventListener("jump", onJump);
		m_controller.AddEventListener("change horizontal", onChangeHorizontal);

		changeWave(0);
	}

	private void startGame()
	{
		m_gameState = GameState.Game;
		m_gui.Guide_Touch.SetVisible(true);
		m_gui.Guide_Touch.SetEnable(true);

		DispatchEvent(new GameEvent("game start", gameObject));
	}

	private void endRun(EndType _endType)
	{
		m_endType = _endType;
		m_gameState = GameState.Finish;
		m_gui.Indicator_Note.Hide();
		m_gui.Indicator_Fever.HideProgressBar();
		m_gui.Guide_Touch.SetVisible(false);

		if (_endType == EndType.Success)
			m_gui.Time_Counter.SetStar(GameDataManager.Instance.StageIDList.Length);

		bool isRight = m_character.transform.localPosition.x > 0f;
		if (GameDataManager.Instance.Mode == GameMode.Stage)
		{
			m_gui.PopupPanelManager.OpenFinishPanel(_endType, isRight, false, m_itemIDListForGold, m_itemIDListForExp);
		}
		else
		{
			bool isHighScore = GetBaseScore() + GetBonusScore() > UserDataManager.Instance.GetInfinityRecordByHighScore().Score;
			m_gui.PopupPanelManager.OpenInfinityFinishPanel(_endType, isRight, isHighScore, m_itemIDListForGold, m_itemIDListForExp);
		}
	}

	/// <summary>
	/// No HP left: the run waits on the continue panel, free while a friend taken along has not
	/// taken over yet.
	/// </summary>
	private void openContinue()
	{
		GameDataManager gameData = GameDataManager.Instance;
		m_isPause = true;
		m_continueType = string.Empty;
		m_gui.PopupPanelManager.OpenContinuePanel(gameData.FriendAccountSeq != string.Empty && !gameData.IsUseFriend);
		DispatchEvent(new GameEvent("game pause", gameObject));
	}

	/// <summary>
	/// The continue panel has gone: without a continue the hero dies; the friend takes over for
	/// free; diamonds are paid through the server first.
	/// </summary>
	private void closeContinue(string _continueType)
	{
		if (_continueType == "continue free")
		{
			GameDataManager.Instance.IsUseFriend = true;
			revive();
		}
		else if (_continueType == string.Empty)
		{
			endRun(EndType.Die);
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			m_gui.PopupPanelManager.OpenDiscardNetwork();
		}
		else
		{
			WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
			WebManager.Instance.AddEventListener(WebManager.COMPLETE, onCompleteContinue);
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetContinue(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(),
				UserDataManager.Instance.GetPlaySeq()), false, false);
		}
	}

	/// <summary>
	/// The hero gets CONTINUE_HP_SCALE_BY_FRIEND_OR_ITEM of its HP back where it stands, and the
	/// run goes on after a count-down (its panel's close resumes it).
	/// </summary>
	private void revive()
	{
		m_hp = m_maxHP * GameVariables.CONTINUE_HP_SCALE_BY_FRIEND_OR_ITEM;
		m_gui.SetHP(m_hp, m_maxHP);
		StartCoroutine(countDown());
	}

	/// <summary>
	/// The finish panel's close sends the run's result: a stage's stars (all on a clear, else the
	/// waves passed), gold and exp, or the endless score, gold, wave and exp.
	/// </summary>
	private void sendResult()
	{
		m_isBackToWorldMap = true;
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			m_gui.PopupPanelManager.OpenDiscardNetwork();
			return;
		}

		UserDataManager user = UserDataManager.Instance;
		GameDataManager gameData = GameDataManager.Instance;
		WebManager.Instance.AddEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.AddEventListener(WebManager.COMPLETE, onCompleteResult);
		if (gameData.Mode == GameMode.Stage)
		{
			int starCount = (m_endType == EndType.Success) ? gameData.StageIDList.Length : m_currentWave;
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetStageResult(user.GetAccountSeq(), user.GetCertificationKey(), user.GetPlaySeq(),
				gameData.ZoneNumber, gameData.StageNumber, starCount, GetTotalCoinCount(), GetExperience()), false, false);
		}
		else
		{
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetInfinityResult(user.GetAccountSeq(), user.GetCertificationKey(), user.GetPlaySeq(),
				GetBaseScore() + GetBonusScore(), GetTotalCoinCount(), m_currentWave + 1, GetExperience()), false, false);
		}
	}

	private void endRequest()
	{
		if (WebManager.Instance == null)
			return;
		WebManager.Instance.RemoveEventListener(WebManager.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(WebManager.COMPLETE, onCompleteContinue);
		WebManager.Instance.RemoveEventListener(WebManager.COMPLETE, onCompleteResult);
	}

	/// <summary>
	/// The frame's touches go to the control, which answers with "jump" and "change horizontal".
	/// </summary>
	private void processInput()
	{
		if (Input.touchCount == 0)
			m_controller.ProcessNonTouch();

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			switch (touch.phase)
			{
				case TouchPhase.Began:
					m_gui.Guide_Touch.SetEnable(false);
					m_gui.Guide_Touch.SetVisible(false);
					m_controller.ProcessTouchBegan(i, touch.position);
					break;
				case TouchPhase.Stationary:
					m_controller.ProcessTouchStationary(i, touch.position, ref m_horizontalValue);
					break;
				case TouchPhase.Moved:
					m_controller.ProcessTouchMoved(i, touch.position, ref m_horizontalValue);
					break;
				default:
					m_controller.ProcessTouchEnded(i, touch.position, revertHorizontal());
					break;
			}
		}

		m_controller.ProcessUpdate();
	}

	private IEnumerator revertHorizontal()
	{
		m_horizontalValue = 0f;
		yield break;
	}

	private void updateTimers(float _deltaTime)
	{
		m_remainTime -= _deltaTime;
		m_gui.SetRemainTime(Mathf.Max(0f, m_remainTime));

		if (m_comboRemainTime > 0f)
		{
			m_comboRemainTime = Mathf.Max(0f, m_comboRemainTime - _deltaTime);
			m_gui.Indicator_Combo.SetRemainTime(m_comboRemainTime);
			if (m_comboRemainTime == 0f)
				m_combo = 0;
		}

		if (m_feverRemainTime > 0f)
		{
			m_feverRemainTime = Mathf.Max(0f, m_feverRemainTime - _deltaTime);
			m_gui.Indicator_Fever.SetPercent(m_feverRemainTime / (GameVariables.FEVER_BASE_TIME + getOptionValue(OPTION_FEVER)));
			if (m_feverRemainTime == 0f)
			{
				m_gui.Indicator_Fever.HideProgressBar();
				DispatchEvent(new GameEvent("fever finish", gameObject));
			}
		}

		if (m_noteIndex < m_noteList.Count)
		{
			m_noteRemainTime = Mathf.Max(0f, m_noteRemainTime - _deltaTime);
			m_gui.Indicator_Note.SetTime(m_noteRemainTime);
			if (m_noteRemainTime == 0f)
			{
				m_noteIndex = m_noteList.Count;
				m_gui.Indicator_Note.Close(false);
			}
		}

		if (GameDataManager.Instance.Mode == GameMode.Infinite)
		{
			m_speedUpTime += _deltaTime;
			if (m_speedUpTime >= GameVariables.CHECK_TIME_FOR_SPEED_UP)
			{
				m_speedUpTime = 0f;
				m_speedRate += GameVariables.INFINITY_DIAMOND_CHANGE_SPEED;
				m_gui.Indicator_SpeedChange.IndicateSpeedChange(false);
			}
		}

		NPCInfo npc;
		if (GameDataManager.Instance.NpcList.TryGetValue(m_npcID, out npc) && npc.SkillCoolTime > 0f)
		{
			m_skillRemainTime -= _deltaTime;
			if (m_skillRemainTime <= 0f)
			{
				m_skillRemainTime = npc.SkillCoolTime;
				useEnemySkill(npc);
			}
		}
	}

	private void moveCharacter(float _deltaTime)
	{
		Vector3 position = m_character.transform.localPosition;

		float targetX = laneX(m_targetLane);
		float step = GameVariables.VELOCITY_HORIZONTAL * GetMoveSpeed() * _deltaTime;
		position.x = (Mathf.Abs(targetX - position.x) <= step) ? targetX : position.x + ((targetX > position.x) ? step : -step);
		if (position.x == targetX)
			m_lane = m_targetLane;

		if (m_jumpCount > 0 || m_isFalling)
		{
			m_velocityY += GRAVITY * _deltaTime;
			m_height += m_velocityY * _deltaTime;
			if (m_height <= 0f && !m_isFalling)
			{
				m_height = 0f;
				m_velocityY = 0f;
				m_jumpCount = 0;
			}
		}
		position.y = m_height;

		m_character.transform.localPosition = position;
	}

	/// <summary>
	/// The rows come on by the speed; a row that has passed the hero gives its wall to the row
	/// WallList.Length further on. Reaching a row turns on the effects TILE_INDEX_FOR_TRAP_ON rows
	/// ahead, changes the wave when the next one is TILE_INDEX_FOR_CHANGE_WAVE rows ahead and
	/// ends a stage when the finish is TILE_INDEX_FOR_SUCCESS_FINISH rows ahead.
	/// </summary>
	private void moveTrack(float _deltaTime)
	{
		m_distance += GetMoveSpeed() * _deltaTime / GameVariables.TILE_SIZE_Y;

		while (m_currentRow < Mathf.FloorToInt(m_distance + 0.5f))
		{
			m_currentRow++;

			if (m_finishRow < 0 && m_rowList.Count < m_currentRow + WallList.Length + 1)
				generateWave();
			while (m_firstShownRow < m_currentRow - 1)
			{
				showRow(m_firstShownRow + WallList.Length);
				m_firstShownRow++;
			}
			effectOnRow(m_currentRow + GameVariables.TILE_INDEX_FOR_TRAP_ON);

			int nextWave = m_currentWave + 1;
			if (nextWave < m_waveStartList.Count && m_waveStartList[nextWave] <= m_currentRow + GameVariables.TILE_INDEX_FOR_CHANGE_WAVE)
				changeWave(nextWave);
			if (m_finishRow >= 0 && m_finishRow <= m_currentRow + GameVariables.TILE_INDEX_FOR_SUCCESS_FINISH)
				endRun(EndType.Success);
		}
		placeWalls();

		m_gui.Counter_Distance.SetDistance(m_distance * GameVariables.TILE_SIZE_Y);
		int waveStart = m_waveStartList[m_currentWave];
		int waveEnd = (m_currentWave + 1 < m_waveStartList.Count) ? m_waveStartList[m_currentWave + 1] : (m_finishRow >= 0 ? m_finishRow : m_rowList.Count);
		m_gui.Gauge_Distance.SetCharacterPos(Mathf.Max(0f, waveEnd - m_distance), waveEnd - waveStart);
	}

	private void showRow(int _row)
	{
		Wall wall = WallList[_row % WallList.Length];
		if (_row >= m_rowList.Count)
		{
			wall.HideWall();
			return;
		}

		TileType[] row = (TileType[])m_rowList[_row].Clone();
		if (m_feverRemainTime > 0f)
		{
			for (int lane = 0; lane < row.Length; lane++)
				if (row[lane] == TileType.Normal)
					row[lane] = TileType.Fever;
		}

		wall.InitializeWall(m_tileCount);
		wall.CompositionWall(row, true);
	}

	private void effectOnRow(int _row)
	{
		if (_row < m_rowList.Count && _row < m_firstShownRow + WallList.Length)
			WallList[_row % WallList.Length].EffectOn();
	}

	private void placeWalls()
	{
		for (int i = 0; i < WallList.Length; i++)
		{
			int row = m_firstShownRow + (i - m_firstShownRow % WallList.Length + WallList.Length) % WallList.Length;
			WallList[i].transform.localPosition = new Vector3(0f, 0f, (row - m_distance) * GameVariables.TILE_SIZE_Y);
		}
	}

	private float laneX(int _lane)
	{
		return (m_tileCount / -2.0f) + 0.5f + _lane;
	}

	private Tile getTile(int _row, int _lane)
	{
		if (_row >= m_rowList.Count || _row < m_firstShownRow || _row >= m_firstShownRow + WallList.Length)
			return null;
		return WallList[_row % WallList.Length].TileList[_lane];
	}

	/// <summary>
	/// The tile under the hero on the ground: a hole drops it, any other tile counts once.
	/// With the Magnet option the coins of the whole row are taken.
	/// </summary>
	private void checkTile()
	{
		if (m_gameState != GameState.Game || m_isFalling || m_jumpCount > 0)
			return;

		int lane = Mathf.Clamp(Mathf.RoundToInt(m_character.transform.localPosition.x - laneX(0)), 0, m_tileCount - 1);
		Tile tile = getTile(m_currentRow, lane);
		if (tile == null || tile.IsCollision())
			return;

		if (TileUtility.IsHole(tile))
		{
			m_isFalling = true;
			m_velocityY = 0f;
			return;
		}

		tile.CheckCollision();
		meetTile(tile.GetTileType());

		if (getOptionValue(OPTION_MAGNET) > 0f)
		{
			for (int i = 0; i < m_tileCount; i++)
			{
				Tile other = getTile(m_currentRow, i);
				TileType type = other.GetTileType();
				if (!other.IsCollision() && (type == TileType.GoldCoin || type == TileType.SilverCoin || type == TileType.RainbowCoin))
				{
					other.CheckCollision();
					meetTile(type);
				}
			}
		}
	}

	private void meetTile(TileType _type)
	{
		switch (_type)
		{
			case TileType.SilverStar: collectStar(ref m_scoreInfo.Score_SilverStar, SCORE_SILVER_STAR); break;
			case TileType.GoldStar:
			case TileType.Red:
			case TileType.Purple: collectStar(ref m_scoreInfo.Score_GoldStar, SCORE_GOLD_STAR); break;
			case TileType.RainbowStar:
			case TileType.Rainbow: collectStar(ref m_scoreInfo.Score_RainbowStar, SCORE_RAINBOW_STAR); break;
			case TileType.SilverCoin: collectCoin(ref m_scoreInfo.Score_SilverCoin, ref m_scoreInfo.Coin_SilverCoin, GOLD_SILVER_COIN, GOLD_SILVER_COIN); break;
			case TileType.GoldCoin: collectCoin(ref m_scoreInfo.Score_GoldCoin, ref m_scoreInfo.Coin_GoldCoin, GOLD_GOLD_COIN, GOLD_GOLD_COIN); break;
			case TileType.RainbowCoin: collectCoin(ref m_scoreInfo.Score_RainbowCoin, ref m_scoreInfo.Coin_RainbowCoin, GOLD_RAINBOW_COIN, GOLD_RAINBOW_COIN); break;
			case TileType.Fever: collectCoin(ref m_scoreInfo.Score_FeverTile, ref m_scoreInfo.Coin_FeverTile, SCORE_FEVER_TILE, GOLD_FEVER_TILE); break;
			case TileType.Trap: changeHP(-GameVariables.DAMAGE_TRAP); break;
			case TileType.Recharge:
				m_scoreInfo.Score_Heart += getScore(SCORE_HEART);
				changeHP(GameVariables.RECHARGE_VALUE);
				break;
			case TileType.Recharge_Infinity: m_remainTime += GameVariables.RECHARGE_GAME_TIME; break;
			case TileType.RandomBox:
				m_gettingItemCount++;
				m_gui.Counter_RandomBox.SetCount(m_gettingItemCount);
				break;
			case TileType.EnemySkill_Stone:
			case TileType.EnemySkill_Gear:
			case TileType.EnemySkill_Spear:
			case TileType.EnemySkill_Cylinder:
			case TileType.EnemySkill_Bomb:
				float scale = (GameDataManager.Instance.Mode == GameMode.Infinite) ? GameVariables.DAMAGE_ENEMY_SCALE_FOR_INFINITY : 1f;
				changeHP(-Mathf.RoundToInt(GameDataManager.Instance.NpcList[m_npcID].SkillDamage * scale));
				break;
		}
		updateScore();
	}

	/// <summary>
	/// A star scores, heals DAMAGE_STAR, adds to the combo and the fever, and meets a colour note.
	/// </summary>
	private void collectStar(ref int _score, int _value)
	{
		_score += getScore(_value);
		changeHP(GameVariables.DAMAGE_STAR);
		addCombo();
		meetNote(NoteType.ColorTile);

		if (m_feverRemainTime <= 0f)
		{
			m_feverTileCount++;
			m_gui.Indicator_Fever.ShowProgressBar();
			m_gui.Indicator_Fever.SetPercent((float)m_feverTileCount / GameVariables.FEVER_TILE_COUNT);
			if (m_feverTileCount >= GameVariables.FEVER_TILE_COUNT)
			{
				m_feverTileCount = 0;
				m_feverRemainTime = GameVariables.FEVER_BASE_TIME + getOptionValue(OPTION_FEVER);
				DispatchEvent(new GameEvent("fever start", gameObject));
			}
		}
	}

	private void collectCoin(ref int _score, ref int _coin, int _scoreValue, int _goldValue)
	{
		_score += getScore(_scoreValue);
		_coin += Mathf.RoundToInt(_goldValue * (1f + getOptionValue(OPTION_GREED) * 0.01f));
		addCombo();
	}

	private int getScore(int _value)
	{
		return Mathf.RoundToInt(_value * (1f + getOptionValue(OPTION_SCORE) * 0.01f));
	}

	private void addCombo()
	{
		m_combo++;
		m_comboRemainTime = GameVariables.COMBO_ACCUMULABLE_TIME + GetExtraComboRemainTime();
		m_gui.Indicator_Combo.SetComboCount(m_combo);
		if (m_combo > m_maxCombo)
		{
			m_maxCombo = m_combo;
			m_scoreInfo.Score_MaxCombo = m_maxCombo * SCORE_PER_MAX_COMBO;
		}
	}

	private void updateScore()
	{
		int score = GetBaseScore() + GetBonusScore();
		m_gui.Time_Counter.SetScore(score, GameDataManager.Instance.GetNextRankScore(score));
	}

	/// <summary>
	/// A damage is lowered by Guard and stopped by Shield, and vibrates the phone when the option is on;
	/// the Heal option heals once when HP falls to HP_WARNING_PERCENT.
	/// </summary>
	private void changeHP(int _value)
	{
		if (_value < 0)
		{
			if (getOptionValue(OPTION_SHIELD) > 0f)
				return;
			if (PreferenceManager.Instance.EnableVibrate)
				Handheld.Vibrate();
			_value = Mathf.RoundToInt(_value * (1f - getOptionValue(OPTION_GUARD) * 0.01f));
			m_combo = 0;
			m_comboRemainTime = 0f;
			m_gui.Indicator_Combo.SetRemainTime(0f);
			m_gui.Indicator_Combo.SetMaxComboCount(m_maxCombo);
		}

		m_hp = Mathf.Clamp(m_hp + _value, 0f, m_maxHP);
		m_gui.ShowHPChange(_value);

		int healIndex = m_optionList.FindIndex(option => option.ID == OPTION_HEAL);
		if (m_hp > 0f && m_hp <= m_maxHP * GameVariables.HP_WARNING_PERCENT * 0.01f && healIndex >= 0)
		{
			float heal = m_optionList[healIndex].Value;
			m_optionList.RemoveAt(healIndex);
			changeHP(Mathf.RoundToInt(heal));
		}
		m_gui.SetHP(m_hp, m_maxHP);
	}

	/// <summary>
	/// A wave brings its enemy, speed and notes; past the first one the hero rolls through the
	/// cave, and the stage counts a star.
	/// </summary>
	private void changeWave(int _wave)
	{
		GameDataManager gameData = GameDataManager.Instance;
		bool isStage = (gameData.Mode == GameMode.Stage);
		m_currentWave = _wave;

		if (isStage)
		{
			m_npcID = gameData.EnemyIDList[_wave];
			float speedRate = gameData.StageInfoList[_wave].Speed;
			if (speedRate != m_speedRate)
				m_gui.Indicator_SpeedChange.IndicateSpeedChange(speedRate < m_speedRate);
			m_speedRate = speedRate;
		}
		else
		{
			List<int> npcIDList = new List<int>(gameData.NpcList.Keys);
			m_npcID = (npcIDList.Count > 0) ? npcIDList[_wave % npcIDList.Count] : 0;
		}
		NPCInfo npc;
		gameData.NpcList.TryGetValue(m_npcID, out npc);
		m_skillRemainTime = npc.SkillCoolTime;

		if (_wave > 0)
		{
			if (isStage)
				m_gui.Time_Counter.SetStar(_wave);
			else
				Background.ChangeBackground();
			m_gui.Gauge_Distance.AnimateChangeWave();
			CaveManager.Instance.RollCave();
			m_scoreInfo.Score_RollCave += getScore(SCORE_ROLL_CAVE);
			meetNote(NoteType.RollCave);
			updateScore();
		}
		m_gui.Gauge_Distance.SetNPCID(m_npcID);
		m_gui.Time_Counter.UpdateWaveCount();
		m_gui.Indicator_MissionBrief.StartBrief((isStage && _wave == gameData.StageIDList.Length - 1) ? "last" : (_wave + 1).ToString());

		List<int> noteIDList = new List<int>(gameData.NoteList.Keys);
		m_noteList = (noteIDList.Count > 0) ? gameData.NoteList[noteIDList[_wave % noteIDList.Count]].NoteList : new List<NoteType>();
		m_noteIndex = 0;
		m_noteRemainTime = GameVariables.NOTE_REMAIN_TIME * m_noteList.Count;
		m_gui.Indicator_Note.ResetNoteList(m_noteList, m_noteRemainTime);
		if (m_noteList.Count > 0)
			m_gui.Indicator_Note.Show();
	}

	private void meetNote(NoteType _type)
	{
		if (m_noteIndex < m_noteList.Count && m_noteList[m_noteIndex] == _type)
		{
			m_gui.Indicator_Note.SetCheckNoteByIndex(m_noteIndex, true);
			if (++m_noteIndex == m_noteList.Count)
				m_gui.Indicator_Note.Close(true);
		}
	}

	/// <summary>
	/// The enemy turns a tile TILE_INDEX_FOR_ENEMY_SKILL rows ahead into its skill's trap (the
	/// skill guide image's number).
	/// </summary>
	private void useEnemySkill(NPCInfo _npc)
	{
		int row = m_currentRow + GameVariables.TILE_INDEX_FOR_ENEMY_SKILL;
		int lane = Random.Range(0, m_tileCount);
		Tile tile = getTile(row, lane);
		if (tile == null || TileUtility.IsHole(tile) || m_rowList[row][lane] == TileType.Finish)
			return;

		string guide = _npc.SkillGuideImage;
		int skill = 1;
		int.TryParse(guide.Substring(guide.Length - 1), out skill);
		TileType type = ENEMY_SKILL_TILES[((skill > 0) ? skill - 1 : 0) % ENEMY_SKILL_TILES.Length];

		m_rowList[row][lane] = type;
		tile.AddEventListener("complete", onCompleteSkillTile);
		tile.SetNextTileType(type, TileEffectType.FadeOut);
		m_gui.Indicator_EnemySkill.Show(m_npcID, skill);
	}

//=========================================================
// private functions : the hero and the options
//---------------------------------------------------------
	/// <summary>
	/// The selected hero in its worn outfit, with the HP of its grade and refine level.
	/// </summary>
	private void createCharacter()
	{
		UserDataManager user = UserDataManager.Instance;
		CharacterName name = user.GetSelectedCharacterName();

		m_character = (Instantiate(Resources.Load(GameVariables.PATH_CHARACTER + name.ToString())) as GameObject).GetComponent<BaseCharacter>();
		m_character.transform.parent = transform;

		ClothInfo cloth;
		if (GameDataManager.Instance.ClothList.TryGetValue(user.GetWearingClothIDByCharacter(name), out cloth) && CharacterClothFactory.HasClothByClothTextureID(cloth.ImageID))
		{
			m_character.SetMainCloth(CharacterClothFactory.GetMainClothByClothTextureID(cloth.ImageID));
			if (m_character.HasSubModel())
				m_character.SetSubCloth(CharacterClothFactory.GetSubClothByClothTextureID(cloth.ImageID));
		}

		CharInfo charInfo;
		GameDataManager.Instance.CharList.TryGetValue(CharacterUtility.ConvertCharacterNameToIndex(name), out charInfo);
		m_maxHP = (charInfo.HP + charInfo.IncreaseHPValue * user.GetUserCharacterInfoByName(name).RefineLevel) * (1f + getOptionValue(OPTION_VITALITY) * 0.01f);
		m_maxHP = Mathf.Max(1f, m_maxHP);
		m_hp = m_maxHP;
	}

	/// <summary>
	/// The options of the items taken along, of the worn rune and of the friend's rune.
	/// </summary>
	private void createOptions()
	{
		GameDataManager gameData = GameDataManager.Instance;
		m_optionList.Clear();

		foreach (int itemID in gameData.UsingItemList)
		{
			ItemInfo item;
			if (gameData.ItemList.TryGetValue(itemID, out item))
				foreach (OptionValueInfo option in item.OptionList.Values)
					addOption(option.ID, option.Value, option.DurationTime, option.CoolTime, itemID, RuneGrade.C);
		}

		UserRuneInfo rune = UserDataManager.Instance.GetWearingRuneInfoByCharacter(UserDataManager.Instance.GetSelectedCharacterName());
		addRuneOptions(rune.ID, rune.Grade, rune.RefineLevel);
		if (rune.SubOptionInfoList != null)
			foreach (OptionValueInfo option in rune.SubOptionInfoList)
				addOption(option.ID, option.Value, option.DurationTime, option.CoolTime, rune.ID, rune.Grade);

		if (gameData.FriendAccountSeq != string.Empty)
			addRuneOptions(gameData.FriendRuneID, gameData.FriendRuneGrade, gameData.FriendRuneRefineLevel);
	}

	private void addRuneOptions(int _runeID, RuneGrade _grade, int _refineLevel)
	{
		RuneInfo runeInfo;
		if (!GameDataManager.Instance.RuneList.TryGetValue(_runeID, out runeInfo))
			return;

		float increaseValue = 0f;
		runeInfo.OptionIncreaseValueList.TryGetValue(_grade, out increaseValue);
		foreach (OptionValueInfo option in runeInfo.OptionList.Values)
			addOption(option.ID, OptionUtility.GetOptionValueForRune(option.Value, _refineLevel, increaseValue), option.DurationTime, option.CoolTime, _runeID, _grade);
	}

	/// <summary>
	/// An option of the item or rune _sourceID; the finish shows the sources of Greed and Wisdom.
	/// </summary>
	private void addOption(int _id, float _value, float _durationTime, float _coolTime, int _sourceID, RuneGrade _grade)
	{
		if (_id <= 0)
			return;
		m_optionList.Add(new ActivatedOptionInfo(_id, _value, _durationTime, _coolTime));
		if (_id == OPTION_GREED)
			m_itemIDListForGold[_sourceID] = _grade;
		else if (_id == OPTION_WISDOM)
			m_itemIDListForExp[_sourceID] = _grade;
	}

	/// <summary>
	/// The sum of the option's active values: an option with a duration works for that long, then
	/// again after its cool time if it has one; one without works the whole run.
	/// </summary>
	private float getOptionValue(int _id)
	{
		float value = 0f;
		foreach (ActivatedOptionInfo option in m_optionList)
		{
			if (option.ID == _id && (option.OriginDurationTime <= 0f || option.DurationTime > 0f))
				value += option.Value;
		}
		return value;
	}

	private void updateOptions(float _deltaTime)
	{
		for (int i = 0; i < m_optionList.Count; i++)
		{
			ActivatedOptionInfo option = m_optionList[i];
			if (option.OriginDurationTime > 0f)
			{
				if (option.DurationTime > 0f)
				{
					option.DurationTime = Mathf.Max(0f, option.DurationTime - _deltaTime);
				}
				else if (option.OriginCoolTime > 0f)
				{
					option.CoolTime -= _deltaTime;
					if (option.CoolTime <= 0f)
					{
						option.DurationTime = option.OriginDurationTime;
						option.CoolTime = option.OriginCoolTime;
					}
				}
			}
			m_optionList[i] = option;

			if (i < m_gui.OptionIconList.Length)
			{
				m_gui.OptionIconList[i].SetOptionID(option.ID);
				m_gui.OptionIconList[i].SetPercent((option.OriginDurationTime > 0f) ? option.DurationTime / option.OriginDurationTime : 1f);
			}
		}
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onJump(BaseEvent _event)
	{
		if (m_gameState != GameState.Game || m_isPause || m_isFalling || m_jumpCount >= 2)
			return;

		m_jumpCount++;
		m_velocityY = JUMP_SPEED;
		meetNote(m_jumpCount == 1 ? NoteType.Jump : NoteType.DoubleJump);
	}

	private void onChangeHorizontal(BaseEvent _event)
	{
		UXConsoleButtonController consoleButton = m_controller as UXConsoleButtonController;
		float value = (consoleButton != null) ? consoleButton.GetHorizontal() : m_horizontalValue;
		if (m_gameState != GameState.Game || m_isPause || m_isFalling || value == 0f || m_targetLane != m_lane)
			return;

		m_targetLane = Mathf.Clamp(m_lane + (value > 0f ? 1 : -1), 0, m_tileCount - 1);
	}

	private void onCompleteSkillTile(BaseEvent _event)
	{
		Tile tile = _event.GetTarget().GetComponent<Tile>();
		tile.RemoveEventListener("complete", onCompleteSkillTile);
		tile.EffectOn();
	}

	private void onContinue(BaseEvent _event)
	{
		m_gui.PopupPanelManager.ClosePanel();
	}

	private void onSelectContinue(BaseEvent _event)
	{
		m_continueType = _event.GetEventType();
		m_gui.PopupPanelManager.ClosePanel();
	}

	/// <summary>
	/// The run goes on once the pause panel (or the count-down after a continue) has gone, by
	/// "continue" or by the back key. At the finish, the finish panel's close sends the result and
	/// the next close (of the chests) leads back to the world map.
	/// </summary>
	private void onClosePanel(BaseEvent _event)
	{
		if (m_continueType != null)
		{
			string continueType = m_continueType;
			m_continueType = null;
			closeContinue(continueType);
		}
		else if (m_isPause && m_gameState == GameState.Game)
		{
			m_isPause = false;
			DispatchEvent(new GameEvent("game start", gameObject));
		}
		else if (m_gameState == GameState.Finish && !m_isBackToWorldMap)
		{
			sendResult();
		}
		else if (m_gameState == GameState.Finish)
		{
			SceneLoader.Instance.LoadLevelAsync(PREV_SCENE);
		}
	}

	private void onCompleteContinue(BaseEvent _event)
	{
		endRequest();

		Hashtable data = WebManager.Instance.GetHashtableResultData();
		AccountGoodsInfo goods = WebResultFactory.CreateAccountInfoList(data, PACKET_CONTINUE);
		if (data != null && WebResultFactory.GetErrorCode(data, PACKET_CONTINUE) == 0 && goods.Diamond >= 0)
		{
			UserDataManager.Instance.SetDiamondCount(goods.Diamond);
			revive();
		}
		else
		{
			endRun(EndType.Die);
		}
	}

	/// <summary>
	/// The result into UserDataManager; then a cleared stage's random boxes open as chests, and
	/// otherwise (or after the chests) the world map comes back. A refused result shows the
	/// server's message first.
	/// </summary>
	private void onCompleteResult(BaseEvent _event)
	{
		endRequest();

		bool isStage = (GameDataManager.Instance.Mode == GameMode.Stage);
		string packet = isStage ? PACKET_STAGE_RESULT : PACKET_INFINITY_RESULT;
		Hashtable data = WebManager.Instance.GetHashtableResultData();
		if (data == null || WebResultFactory.GetErrorCode(data, packet) != 0)
		{
			m_gui.PopupPanelManager.OpenWarningPanel(WebResultFactory.GetErrorMessage(data, packet));
			return;
		}

		UserDataManager.Instance.SetGameResultData(data, packet, isStage && m_endType != EndType.Success);
		if (isStage && m_endType == EndType.Success && m_gettingItemCount > 0)
			m_gui.PopupPanelManager.OpenCompensationPanel();
		else
			SceneLoader.Instance.LoadLevelAsync(PREV_SCENE);
	}

	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveAllEventListener();
		m_gui.PopupPanelManager.OpenDiscardNetwork();
	}

	/// <summary>
	/// The finish and chest screens tell the tutorial they are ready: until the tutorial is
	/// complete, its message comes over them.
	/// </summary>
	private void onFinishScene(BaseEvent _event)
	{
		if (!UserDataManager.Instance.IsCompleteTutorial())
			m_gui.PopupPanelManager.Panel_TutorialMessage.BringIn();
	}

	/// <summary>
	/// A run quit sends no result: the pause panel's close leads back to the world map.
	/// </summary>
	private void onQuit(BaseEvent _event)
	{
		m_gui.PopupPanelManager.ClosePanel();
		m_gameState = GameState.Finish;
		m_isBackToWorldMap = true;
	}
}
