/*
 * Holds the game's shared settings in a type that is never instantiated: store and community
 * address strings, leaderboard and achievement IDs, resource folder paths and file names, sound
 * names, and numeric values for tiles, timing, camera, limits and input lengths. Const members are
 * baked into each caller at compile time, while the static Color and ID string fields are read at
 * run time and can be reassigned. The TILE_VALUE_* numbers are the integer tile codes that
 * TileUtility converts to and from TileType.
 */
using UnityEngine;

public class GameVariables
{
    /// <summary>
    /// Always throws, so the type is never instantiated; every member below is const or static and
    /// is reached through the type name.
    /// </summary>
    public GameVariables()
    {
        throw new UnityException("error");
    }

    //--------------------------------------------------------------
    #region [SYSTEM CONST VALUE]

    public const int EFFECT_CHANNEL = 8;

    /// <summary>
    /// Const strings like these are copied into each calling assembly at compile time, so changing
    /// one means rebuilding the callers; the static fields further down are read at run time
    /// instead.
    /// </summary>
    public const string ANDROID_STORE_LINK        = @"https://play.google.com/store/apps/details?id=com.example.game";
    public const string ANDROID_STORE_REVIEW_LINK = @"market://details?id=com.example.game";

    /// <summary>
    /// Each channel is a 0–255 value divided by 255 to fit Unity's 0–1 float range, e.g. 218 / 255
    /// ≈ 0.855; the three-argument Color constructor leaves alpha at 1. Because these fields are
    /// static and not readonly, assigning to one changes the colour for every reader.
    /// </summary>
    public static Color FONT_COLOR_INVALID = new Color(218.0f / 255.0f, 48.0f / 255.0f, 48.0f / 255.0f);
    public static Color FONT_COLOR_VALID   = new Color(48.0f  / 255.0f, 218.0f / 255.0f, 48.0f / 255.0f);

    public const string COMMUNITY_LINK   = @"https://community.example/game";
    public const string BUG_REPORT_LINK  = @"https://community.example/game/help";
    public const string PRIVACY_POLICY_LINK = @"https://community.example/game/notice";

	/// <summary>
	/// Leaderboard and achievement IDs are static fields, not consts, so they can be set at run
	/// time before use.
	/// </summary>
	public static string LEADER_BOARD_INFINITY_HIGH_SCORE = "<leaderboard-id-infinity-high-score>";
    public static string LEADER_BOARD_INFINITY_MAXIMUM_GOLD = "<leaderboard-id-infinity-maximum-gold>";

    public static string ACHIEVEMENT_CLEAR_ZONE_1       = "<achievement-id-clear-zone-1>";
    public static string ACHIEVEMENT_CLEAR_ZONE_2       = "<achievement-id-clear-zone-2>";
    public static string ACHIEVEMENT_CLEAR_ZONE_3   = "<achievement-id-clear-zone-3>";
    public static string ACHIEVEMENT_CLEAR_ZONE_4       = "<achievement-id-clear-zone-4>";
    public static string ACHIEVEMENT_CLEAR_ZONE_5       = "<achievement-id-clear-zone-5>";
    public static string ACHIEVEMENT_CLEAR_WEST_SECTION = "<achievement-id-clear-west-section>";
    public static string ACHIEVEMENT_GETTING_HERO       = "<achievement-id-getting-hero>";
    public static string ACHIEVEMENT_INFINITY_PLAY      = "<achievement-id-infinity-play>";
	public static string ACHIEVEMENT_EVERYPLAY_UPLOAD   = "<achievement-id-everyplay-upload>";
    public static string ACHIEVEMENT_IMPROVED_RUNE      = "<achievement-id-improved-rune>";
    public static string ACHIEVEMENT_REPLAY      = "<achievement-id-replay>";
    public static string ACHIEVEMENT_USE_ITEM      = "<achievement-id-use-item>";
    public static string ACHIEVEMENT_GACHA      = "<achievement-id-gacha>";
    #endregion


    //--------------------------------------------------------------
    #region [PATH STRING VALUE]
    public const string PATH_DB                 = "DB/";
    /// <summary>
    /// Folder paths end in a slash so a file name can be appended directly, e.g. PATH_STAGE_DB +
    /// name; PATH_STAGE_DB is the Stage folder inside PATH_DB.
    /// </summary>
    public const string PATH_STAGE_DB           = "DB/Stage/";

    public const string PATH_TILE_MATERIAL    = "TileMaterials/";
    public const string PATH_TILE_TEXTURE     = "TileTexture/";
    public const string PATH_BACKGROUNDS      = "Backgrounds/";
    public const string PATH_GAMEIMAGES       = "GameImages/";
    public const string PATH_CHARACTER        = "Characters/";
    public const string PATH_UI_CHARACTER     = "UICharacters/";
    public const string PATH_CLOTHES          = "Clothes/";

    /// <summary>
    /// Unlike the other folder paths, this one also starts with a slash.
    /// </summary>
    public const string PATH_FOR_WINDOW       = "/Resources/";
    #endregion


    //--------------------------------------------------------------
    #region [FILE NAME STRING VALUE]
    public const string FILE_BUILD_DATE       = "BuildDate";
    public const string FILE_IMAGE_LOGIN_BACK  = "Image_Login";
    public const string FILE_IMAGE_WORLDMAP_BACK  = "Image_WorldMap";
    public const string FILE_IMAGE_TILE_TEXTURE = "Texture_Tiles_1";

    /// <summary>
    /// Extensions are stored without a leading dot, so a separator must be added when joining one
    /// to a file name.
    /// </summary>
    public const string FILE_EXTENSION_TEXT   = "txt";
    public const string FILE_EXTENSION_PNG   = "png";

    public const string PREFIX_TILEMAT  = "Mat_Tile";
    #endregion


    //--------------------------------------------------------------
    #region [SOUND STRING VALUE]
    public const string SOUND_BGM_WORLD_MAP  = "BGM_WorldMap";
    public const string SOUND_BGM_GAME = "BGM_Game";
    #endregion


    public const string THANKS_TO_COUPON = "<coupon-code>";

    // 사운드 값 조절
    public const float SOUND_VOLUMN_EFFECT_SCALE = 0.8f;
    public const float SOUND_VOLUMN_BGM_SCALE = 0.6f;

    // 타일 사이 값 입니다.
    public const float TILE_SIZE_X      = 1.0f;
    public const float TILE_SIZE_Y      =1.0f;

    // 맵 파서별 로딩 포인트 단계 : 숫자가 높을 수록 맵 파서 로딩이 늦게 됨 (로딩 시간 감소)
    public const float PARSER_LOADING_SPLIT_VALUE = 15f;

    // 회복 타일의 회복량
    public const int RECHARGE_VALUE = 10;

    public const int RECHARGE_WAVE_FOR_INFINITY = 5;

    // 바뀔 타일이 변화하는 웨이브 - 플레이어가 지나는 시점보다 더 먼 타일에서 웨이브가 변경됨
    public const int WAVE_SAFETY_COLUMN = 7;

    public const float GAME_TIME_FOR_STAGE_MODE = 45.0f;
    public const float GAME_TIME_FOR_INFINITY_MODE = 60.0f;

    // 회복 타일 제한 시간
    public const float RECHARGE_GAME_TIME = 15.0f;

    public const float FADE_IN_TIME = 0.75f;

    // 별 출현 열 제한 - 이 열 이후에는 회복 타일만 등장 함
    public const int STAGE_RECHARGE_COLUMN = 30;

    // 게임 타일 생성시 회복 타일 한개 제외하고 별이 나오는 주기
    public const int GAME_CONSUME_STAR_COUNT = 5;

    /// <summary>
    /// The special infinity columns (recharge 30, rainbow 26, random box 62) all fall below
    /// INFINITY_DIAMOND_COLUMN_COUNT (70).
    /// </summary>
    public const int INFINITY_DIAMOND_MEMORY_COLUMN_COUNT = 3;
    public const int INFINITY_DIAMOND_COLUMN_COUNT = 70;
    public const int INFINITY_DIAMOND_FORM_COUNT = 6;

    public const int INFINITY_DIAMOND_TILE_COUNT = 3;

    public const int INFINITY_DIAMOND_RECHARGE_COLUMN = 30;
    public const int INFINITY_DIAMOND_RAINBOW_COLUMN = 26;
    public const int INFINITY_DIAMOND_RANDOMBOX_COLUMN = 62;

    /// <summary>
    /// Percent values in this group are fractions from 0 to 1 (0.67 means 67 %).
    /// </summary>
    public const float INFINITY_DIAMOND_RECHARGE_PERCENT = 0.67f;
    public const float INFINITY_DIAMOND_RANDOMBOX_PERCENT = 0.5f;
    public const float INFINITY_DIAMOND_HOLE_PERCENT = 0.03f;
    public const float INFINITY_DIAMOND_COLOR_PERCENT = 0.37f;
    public const float INFINITY_DIAMOND_TRAP_PERCENT = 0.1f;

    /// <summary>
    /// Each change step is 0.01. That leaves (0.15 − 0.03) / 0.01 = 12 steps between the hole base
    /// rate and its cap, and (0.2 − 0.1) / 0.01 = 10 steps between the trap base rate and its cap.
    /// </summary>
    public const float INFINITY_DIAMOND_HOLE_CHANGE_PERCENT = 0.01f;
    public const float INFINITY_DIAMOND_COLOR_CHANGE_PERCENT = 0.01f;
    public const float INFINITY_DIAMOND_TRAP_CHANGE_PERCENT = 0.01f;
    
    public const float INFINITY_DIAMOND_BASE_SPEED = 1.1f;
    public const float INFINITY_DIAMOND_CHANGE_SPEED = 0.1f;
    
    public const float INFINITY_DIAMOND_MAX_HOLE_PERCENT = 0.15f;
    public const float INFINITY_DIAMOND_MAX_COLOR_PERCENT = 0.25f;
    public const float INFINITY_DIAMOND_MAX_TRAP_PERCENT = 0.2f;

    public const float MIN_SPEED = 3f;
    public const float MAX_SPEED = 6f;
    
    // 체크 타임 마다 1/0 연산을 통해 스피드가 증가한다.
    public const float CHECK_TIME_FOR_SPEED_UP = 30f;

    public const int    TUTORIAL_FINAL_NUMBER = 3;

    public const int    GACHA_FRIEND_POINT = 100;
    public const int    GACHA_DIAMOND = 5;
    /// <summary>
    /// Derived from GACHA_DIAMOND, so it evaluates to 5 * 4 = 20 and follows any change to that
    /// constant.
    /// </summary>
    public const int    GACHA_DIAMONDX5 = GACHA_DIAMOND * 4;

    // 계정이 관리하는 의상 인덱스 계산을 위한 스테이지 증가를 의미 
    public const int    INTERVAL_LEVEL_FOR_OPEN_CLOTH = 5;
    
    // 열린 계정의 Zone을 카운팅하기 위해 계산되는 값
    public const int    LAST_STAGE_NUMBER_PER_ZONE = 3;

    // 트랩을 밟을 경우 캐릭터가 밀려서 퍼지는 데미지
    public const int    DAMAGE_TRAP = 10;
    
    // 별을 먹을 경우 회복되는 HP량
    public const int    DAMAGE_STAR = 1;

    public const float  DAMAGE_ENEMY_SCALE_FOR_INFINITY = 1.5f;

    // 기본 폼의 개수
    public const int    DEFAULT_FORM_COUNT = 4;

    // 타일 웨이브 변경 인덱스 
    public const int    TILE_INDEX_FOR_CHANGE_WAVE = 4;
    
    // 타일 스킬 적 사용 인덱스
    public const int    TILE_INDEX_FOR_ENEMY_SKILL = 5;

    // 타일 트랩 온 인덱스
    public const int    TILE_INDEX_FOR_TRAP_ON = 6;

    // 타일이 보스 영역을 넘겼을 때 스테이지 성공
    public const int    TILE_INDEX_FOR_SUCCESS_FINISH = 3;
       
    /// <summary>
    /// These codes serve as case labels in TileUtility's conversions, so they must stay
    /// compile-time consts and must differ from one another, because C# rejects duplicate case
    /// labels. Codes 2, 3 and 7 have no case in ConvertIntToTileType and come back as Normal.
    /// </summary>
    public const int    TILE_VALUE_HOLE        =  0;
    public const int    TILE_VALUE_NORMAL      =  1;
    public const int    TILE_VALUE_COLOR_TILE  =  2;
    public const int    TILE_VALUE_FINISH_TILE =  3;
    public const int    TILE_VALUE_RANDOM_ITEM =  4;
    public const int    TILE_VALUE_NORMAL_TRAP =  5;
    public const int    TILE_VALUE_RECHARGE_HP =  6;
    public const int    TILE_VALUE_ENEMY_SKILL_TRAP =  7;

    public const int    CHANGE_NICKNAME_DIAMOND = 10;

    // 좌우 이동 가속도 계산
    public const float MOVE_ACCELERATION = 0.1f;

    // 쿨 타임 메시지 유지 시간
    public const float  COOL_ALARM_TIME = 1.5f;
    public const float  NOTE_REMAIN_TIME = 2.0f;
        
    public const int    FIRST_ITEM_ID_FOR_LOGIN = 10011;

    public const int    ITEM_USE_TYPE_FOR_GOODS = 0;
    public const int    ITEM_USE_TYPE_FOR_ALL_MODE = 1;
    public const int    ITEM_USE_TYPE_FOR_STAGE_MODE = 2;
    public const int    ITEM_USE_TYPE_FOR_INFINITY_MODE = 3;
    
    public const int    OPTION_NEWLINE_INDEX_FOR_RUNEDESC = 12;
    public const int    OPTION_NEWLINE_INDEX_FOR_STAT = 15;

    public const float  CHARACTER_ANI_MAX_SPEED = 3.0f;
    public const float  CHARACTER_ANI_MIN_SPEED = 1.3f;

    public const float  CHARACTER_CAMERA_Y = 1.5f;
    public const float  CHARACTER_CAMERA_Z = -1.2f;
    public const float  CHARACTER_LIGHT_POSITION_Y = 0.25f;
    public const float  CHARACTER_LIGHT_POSITION_Z = -0.5f;

    public const float  CHARACTER_STUMBLE_TIME = 2.0f;
    public const float  CAVE_ROLLING_TIME = 0.1f;
    public const float  COMBO_ACCUMULABLE_TIME = 2.0f;

    /// <summary>
    /// Field-of-view values are ints; they convert implicitly wherever a float is expected.
    /// </summary>
    public const int    CAMERA_BACKGROUND_ORTHOSIZE = 220;
    public const int    CAMERA_ORIGIN_FOV = 80;
    public const float  CAMERA_ORIGIN_POSITION_Y = 3.0f;
    public const float  CAMERA_ORIGIN_POSITION_Z = -5.0f;
    public const float  CAMERA_ORIGIN_ROTATE_X = 35.0f;

    public const int    CAMERA_RESULT_FOV = 45;
    public const float  CAMERA_RESULT_X = 0.4f;
    public const float  CAMERA_RESULT_Y = 0.25f;
    public const float  CAMERA_RESULT_Z = 1.25f;

    public const float  VELOCITY_HORIZONTAL = 2.25f;

    public const float  FALL_DOWN_HEIGHT = -15.0f;
    /// <summary>
    /// Uses a 0–100 scale, so 20.0 means 20 %, unlike the 0–1 INFINITY_DIAMOND_*_PERCENT fractions.
    /// </summary>
    public const float  HP_WARNING_PERCENT = 20.0f;
    public const float  SCALE_EXP = 0.5f;
    public const int    FEVER_TILE_COUNT = 8;
    public const float  FEVER_BASE_TIME = 3.0f;
    public const int    CONTINUE_CONSUME_DIAMOND = 5;
    public const int    CONTINUE_START_COUNT_DOWN = 5;

    public const float  CONTINUE_HP_SCALE_BY_FRIEND_OR_ITEM = 0.5f;
    public const int    CONSUME_GOLD_BY_RANDOM_FRIEND = 500;
    public const int    CONSUME_DIAMOND_BY_WAITING_FRIEND = 1;

    /// <summary>
    /// MAX_FORM_COUNT (12) is three times DEFAULT_FORM_COUNT (4).
    /// </summary>
    public const int    MAX_FORM_COUNT = 12;
    public const int    MAX_TILE_COUNT = 5;

    public const int    MAX_RUNE_REFINE_GRADE  = 10;
    public const int    MAX_CLOTH_IMPROVE_GRADE = 10;

    /// <summary>
    /// User and character levels share the same cap of 25.
    /// </summary>
    public const int    MAX_USER_LEVEL_COUNT      = 25;
    public const int    MAX_CHARACTER_LEVEL_COUNT = 25;

    public const int    MAX_DIAMOND_REFINE = 100;
    public const int    MAX_GOLD_REFINE = 8500;

    public const int    MAX_USER_SKILL_COUNT = 10;

    /// <summary>
    /// Gold is capped at 9,999,999 (seven digits) and diamonds at 99,999,999 (eight). Both stay far
    /// below int.MaxValue (2,147,483,647), so the sum of two capped amounts still fits in an int.
    /// </summary>
    public const int    MAX_GOLD_COUNT = 9999999;

    public const int    MAX_DIAMOND_COUNT = 99999999;

    public const int    MAX_STAR_COUNT = 30;

    public const int    MAX_FRIEND_POINT = 30000;

    public const int    MAX_RUNE_UPGRADE_MATERIAL = 99999;

    /// <summary>
    /// Account ID, password and nickname lengths come as min/max pairs; every minimum is 6, and the
    /// maxima are 18, 18 and 12.
    /// </summary>
    public const int    MIN_ACCOUNT_ID_LENGTH = 6;
    public const int    MAX_ACCOUNT_ID_LENGTH = 18;

    public const int    MIN_PASSWORD_LENGHT = 6;
    public const int    MAX_PASSWORD_LENGTH = 18;

    public const int    MIN_NICKNAME_LENGTH = 6;
    public const int    MAX_NICKNAME_LENGTH = 12;

    public const int    MAX_ITEM_COUNT = 99;

    /// <summary>
    /// Aliases MAX_ITEM_COUNT, so both are 99 and change together.
    /// </summary>
    public const int    MAX_RUNE_COUNT = MAX_ITEM_COUNT;

    public const int    MAX_GETTING_ITEM_COUNT = 5;

    public const int    MAX_CLOTH_MATERIAL_COUNT = 999;

    public const float  RUNE_EXTRACT_TO_FP_SCALE = 10.0f;

    public const int    TIME_RECHARGE_HOURGLASS_PER_SEC = 481;

    public const int    COUNT_SHOWING_FOR_RAINBOW_STAR = 100;

    public const int    COUNT_SHOWING_FOR_RAINBOW_COIN = 100;

    public const int    MAX_USEABLE_FRIEND_COUNT = 5;
}
