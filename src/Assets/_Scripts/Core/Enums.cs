using UnityEngine;

/// <summary>
/// Holds shared constants only; nothing here has behaviour of its own.
/// </summary>
public class Enums : MonoBehaviour {

    #region 게임 메인 수치 Define

    public const int PLAYER_SLOT_MAX = 8;
    //터랫 인덱스들
    public const int TURRET_NORMAL_INDEX = 0;
    public const int TURRET_SPLASH_INDEX = 1;
    public const int TURRET_LIGHTNING_INDEX = 2;
    //몹 스폰 초기 y값
    public const int DefaultSpawnYPosition = 13;
    //보스 스폰 최소 Y값
    public const int BossSpawnMinYPosition = 8;

    //총 터랫 가짓수
    public const int AllTurretCount = 25;
    //전체 드롭박스 수
    public const int AllItemListCount = 29;

    // --보스 처리--
    //안개, 폭발(스프링클러), 강산성 Type 미사일 수
    public const int THREE_SHOOTCOUNT = 3;
    //산탄탄 수
    public const int SPRINGKLER_SHOOTCOUNT = 12;
    //십자 발사용 수량
    public const int PLUS_SHOOTCOUNT = 4;
    //보스 패턴 최대수
    public const int BossPatternMax = 5;

    /// <summary>
    /// Missiles with hasMaxY die once they rise this far above their spawn y.
    /// </summary>
    public const float DefaultMissileMaxY = 6.75f;

    #region 레이어 마스크 기본 값 세팅
    /// <summary>
    /// These must equal the layer indices in the project's layer settings, because Missile compares
    /// gameObject.layer against them directly.
    /// </summary>
    public const int LAYER_ENEMY = 8;
    public const int LAYER_PLAYERTOWER = 9;
    public const int LAYER_UIDROPBOX = 11;
    public const int LAYER_BULLET_WALL = 12;
    public const int LAYER_GRID = 14;
    public const int LAYER_ENDLINE = 15;
    public const int LAYER_BLACKHOLE = 16;
    public const int LAYER_PLAYERMISSILE = 17;
    /// <summary>
    /// The laser builds its raycast mask from the layer name "BossMissile", so that name and this
    /// index must refer to the same layer.
    /// </summary>
    public const int LAYER_BOSSMISSLE = 18;
    #endregion

    //LAYER_ENEMY 적 레이어 인덱스
    public const int LAYER_ENEMY_INDEX = -400;
    //Set Sorting Enemy Layer Name : Enemy
    public const string LAYER_ENEMY_SORTING_LAYER_NAME = "Enemy";
    #endregion

    #region Player 기본 값들
    /// <summary>
    /// Index constants for the HP and mana values; each must stay unique.
    /// </summary>
    public const int HP_INDEX = 0;
    public const int MANA_RECOVERY_INDEX = 1;
    public const int MANA_START_INDEX = 2;
    public const int MANA_MAX_INDEX = 3;

    //마나
    public const float DEFAULT_MANA = 99;
    //HP.
    public const float DEFAULT_HP = 4;
    //35 cost 하는데 35초 걸림
    public const float DEFAULT_MANA_RECOVERY = 2.9f;
    //기존 마나 스타트
    public const int DEFAULT_START_MANA = 29;

    public const int BOSS_SHOOTTYPE_MAX = 4;

    public const int BOSS_PATTERN_MAX = 5;
    #endregion

    //로딩바가 사라지는 딜레이
    public const float FadeInDelay = 0.5f;

    //제작자
    //페이스북 페이지
    public const string FACEBOOK_LINK = "https://social.example/studio/";
    //유튜브 페이지
    public const string YOUTUBE_LINK = "https://video.example/studio";
    //안드로이드 play 스토어
    public const string ANDROID_MOREGAMES_LINK = "https://store.example/apps/dev?id=DEVELOPER_ID";
    //IOS tune 스토어
    public const string IOS_MOREGAMES_LINK = "https://apps.example/developer/DEVELOPER_ID";

    //게임 내 링크 연결
    public const string ANDROID_LINK = "https://store.example/apps/details?id=APP_ID";
    public const string IOS_LINK = "https://apps.example/app/APP_ID";

    #region leaderboard
    //GooglePlayGameService Key & Value
    public const string leaderboard = "leaderboard";

    /// <summary>
    /// Keys for Google Play Games Services; they must match the ids registered there.
    /// </summary>
    public const string achive_stage_10 = "clearstage10";
    public const string achive_stage_20 = "clearstage20";
    public const string achive_stage_30 = "clearstage30";
    public const string achive_stage_40 = "clearstage40";
    public const string achive_stage_50 = "clearstage50";
    public const string achive_stage_60 = "clearstage60";
    public const string achive_stage_70 = "clearstage70";
    public const string achive_stage_80 = "clearstage80";
    public const string achive_stage_90 = "clearstage90";
    public const string achive_stage_100 = "clearstage100";
    #endregion

    public const int MobSpawnNullNum = 0;
    public const int MobSpawnYesNumber = 1;
    public const int MobSpawnNextLine = 2;

    //UNITY INAPP NAME DEFINE
    public const string GOODS_NOADS = "noads";

    /// <summary>
    /// In-app product ids; a purchase only maps to its reward if these match the ids configured in
    /// the store.
    /// </summary>
    public const string GOODS_DIAMOND_LV1 = "dia_1";
    public const string GOODS_DIAMOND_LV2 = "dia_2";
    public const string GOODS_DIAMOND_LV3 = "dia_3";
    public const string GOODS_DIAMOND_LV4 = "dia_4";

    public const string GOODS_TOWER_BUFFDMG = "tower_buffspd";
    public const string GOODS_TOWER_BUFFSPD = "tower_buffdmg";
    public const string GOODS_TOWER_SUICIDE = "tower_suicide";

    public const string GOODS_PAKAGE_NORMAL = "pakage_normal";
    public const string GOODS_PAKAGE_SPECIAL = "pakage_special";
    public const string GOODS_PAKAGE_USER = "pakage_user";


    //다이아 지급 갯수
    public const int GOODS_DIA_LV1_COUNT = 10;
    public const int GOODS_DIA_LV2_COUNT = 22;
    public const int GOODS_DIA_LV3_COUNT = 35;
    public const int GOODS_DIA_LV4_COUNT = 50;
    //다이아 골드로 전환하는 갯수
    public const int GoldGiveDiaCost = 5;
    //골드 지급 갯수
    public const int GoldGive = 10000;
    //터랫 지급 갯수
    //일반
    public const int Inapp_NormalAdd = 5;
    //특수
    public const int Inapp_SpecialAdd = 5;
    //유저
    public const int Inapp_UserAdd = 10;
}
