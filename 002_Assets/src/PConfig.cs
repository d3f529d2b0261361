/*
 * Collects fixed game settings in a class with only const and static members. These cover board
 * layout positions and scales, animation timings, scores, combo voice sound paths, battle-zone and
 * shop numbers, starting resources, share-message strings, placement names and coupon IDs. Most
 * entries are const, which fixes them when the code is built. The Vector3 and array entries, and a
 * few ints, are static fields instead. No member here holds or changes any other state.
 */
using UnityEngine;
using GBVR;

public class PConfig
{
    // 쿠폰메뉴 텍스트필드 길이 체크
    public const bool COUPON_TEXT_LENGTH_CHECK = false;

    // 언어설정
    public const string MY_LANGUAGE = "English";

    //========================================================================
    //============================ Board Tile ================================
    //========================================================================

    // 타일 패널 위치
    public static readonly Vector3 POS_TILE_PANEL_6 = new Vector3(-208, 247, 0);
    public static readonly Vector3 POS_TILE_PANEL_7 = new Vector3(-225, 270, 0);
    public static readonly Vector3 POS_TILE_PANEL_8 = new Vector3(-223, 254, 0);
    public static readonly Vector3 POS_TILE_PANEL_9 = new Vector3(-226, 275, 0);

    // 슬롯 패널 위치
    public static readonly Vector3 POS_SLOT_PANEL_6 = new Vector3(-173, 212, 0);
    public static readonly Vector3 POS_SLOT_PANEL_7 = new Vector3(-193, 238, 0);
    public static readonly Vector3 POS_SLOT_PANEL_8 = new Vector3(-195, 226, 0);
    public static readonly Vector3 POS_SLOT_PANEL_9 = new Vector3(-201, 250, 0);

    // Panel 크기 설정
    public static readonly Vector3 SCALE_PANEL_6 = new Vector3(1.0f, 1.0f, 1.0f);
    public static readonly Vector3 SCALE_PANEL_7 = new Vector3(0.91f, 0.911f, 1.0f);
    public static readonly Vector3 SCALE_PANEL_8 = new Vector3(0.79f, 0.79f, 1.0f);
    public static readonly Vector3 SCALE_PANEL_9 = new Vector3(0.72f, 0.72f, 1.0f);

    // 블록크기
    public const float BLOCK_WIDTH = 70.0f;
    public const float BLOCK_HEIGHT = 70.0f;

    // 블록드래그 돌아오는 시간
    public const float BLOCK_DRAG_RETURN_DELAY = 0.1f;

    // 아이템 발사체 기본속도
    public const float ITEM_MOVING_SPEED = 500.0f;
    public const float ITEM_MOVING_ACC = 800.0f;

    // 자동 힌트 딜레이
    public const float HINT_START_DELAY = 5.0f;
    public const float HINT_WAIT_DELAY = 5.0f;

    // 블록 삭제 딜레이
    public const float DELETE_SPECIAL_BLOCK_DELAY = 0.1f;
    public const float DELETE_BLOCK_DEC_DELAY_COUNT = 2.0f;
    public const float DELETE_BLOCK_DEC_DELAY = 0.01f;

    // Rocket
    public const float ROCKET_DELETE_DELAY = 0.05f;

    // Unicorn
    public const float UNICORN_DELETE_BLOCK_DELAY = 0.05f;
    public const float UNICORN_CHANGE_BLOCK_DELAY = 0.05f;
    public const float UNICORN_DELETE_ALL_DELAY = 0.02f;

    // Bomb
    public const float BOMB_BOMB_DELAY = 0.1f;

    // Random Skill

    public const float RANDOM_SKILL_REWARD_RND_PET_SPEED = 1.5f;

    // 점수 설정
    public const int SCORE_BLOCK_NORMAL = 100;
    public const int SCORE_BLOCK_SPECIAL_ROCKET = 30;
    public const int SCORE_BLOCK_SPECIAL_BOMB = 50;
    public const int SCORE_BLOCK_SPECIAL_UNICORN = 80;
    public const float SCORE_COMBO_RATE = 0.1f;

    // 콤보 보이스
    public static string[] SOUND_VOICE_2_COMBO = new string[] { "Sounds/Voice (Yeah)", "Sounds/Voice (So good)" };
    public static string[] SOUND_VOICE_4_COMBO = new string[] { "Sounds/Voice (That's cool)", "Sounds/Voice (Good job)", "Sounds/Voice (wow)" };
    public static string[] SOUND_VOICE_6_COMBO = new string[] { "Sounds/Voice (Great)", "Sounds/Voice (Fantastic)", "Sounds/Voice (Excellent)" };
    
    //리셋시 블록수
    public const float RESET_ALL_BLOCK_RATE = 0.1f;

    // 이펙트 제거 시간
    public const float FX_VIRUS_DELETE_TIME = 2.0f;
    public const float FX_VIRUS_BOTTLE_DELETE_TIME = 2.0f;
    public const float FX_BOX_DELETE_TIME = 2.0f;
    public const float FX_BOX_STEP_DELETE_TIME = 2.0f;
    public const float FX_BOARD_DELETE_TIME = 2.0f;
    public const float FX_ZOMBIE_DELETE_TIME = 2.0f;
    public const float FX_SHIELD_DELETE_TIME = 2.0f;
    public const float FX_SEED_BOTTLE_DELETE_TIME = 2.0f;

    // 펫 사용시 블럭에 닿을 때 속도
    public const float BOOSTER_PET_DELETE_BLOCK_MOVING_SPEED = 1.0f;
    public const float BOOSTER_PET_DELETE_END_MOVING_SPEED = 1.0f;
    public const float BOOSTER_CHANGE_FX_DELAY = 0.5f;
    public const float BOOSTER_CHANGE_POS_MOVING_SPEED = 1.0f;

    // 이동 증가
    public const int BOOSTER_MOVE_INC = 5;
    public const float BOOSTER_MOVE_INC_DELAY = 0.1f;

    // 팝업 전체 재구성
    public const float POPUP_NO_MORE_MATCH_RESET_DELAY = 0.5f;
    public const float POPUP_NO_MORE_MATCH_CLOSE_TIME = 1.0f;

    // 보너스 변환 딜레이
    public const float BONUS_CHANGE_INIT_DELAY = 0.6f;
    public const float BONUS_CHANGE_DEC_DELAY = 0.2f;
    public const float BONUS_CHANGE_MIN_DELAY = 0.1f;

    // 화살, 총알 속도
    public const float ARROW_DELAY = 0.2f;
    public const float ARROW_MOVING_SPEED = 0.05f;
    public const float BULLET_MOVING_SPEED = 0.05f;

    // 좀비변환 최대 갯수
    public const int MAX_CHANGE_ZOMBIE = 10;

    // 이동 횟수 추가

    public const int ADD_MOVE_BERRY = 10;
    public const int ADD_MOVE = 5;
    public const int ADD_MOVE_FREE = 2;

    // 네비 이동 속도

    public const float NAVI_MOVING_SPEED = 100.0f;

    // 월드맵 연출 속도

    public const float WORLDMAP_GROUND_DELAY = 0.02f;
    public const int WORLDMAP_GROUND_INC = 5;
    public const float WORLDMAP_CLEAR_OBJECT_DELAY = 0.3f;

    //========================================================================
    //============================= 월드맵 ===================================
    //========================================================================

    // 패스해금 비용
    public const int UNLOCK_STAGE_BERRY = 20;

    //========================================================================
    //============================= 실험실 ===================================
    //========================================================================

    // SEED CollectBook total num
    public static readonly int LAB_NODE_COUNT = 9;

    // SEED Lab unlock
    public const int LAB_OPEN_LV = 4;  // real level
    public static readonly int LAB_UNLOCK_BERRY = 50;

    //========================================================================
    //============================= 전장 =====================================
    //========================================================================

    // 전장 입장 레벨
    public const int BATTLEZONE_OPEN_LV = 21;

    // 전장 시도 시간
    public const int BATTLEZONE_TIME = 1201;

    public const int BATTLEZONE_ACTIVITY_DEC = 240;

    // 전장 시간
    public const int BATTLEZONE_BATTLE_TIME = 150;

    // 초대 시 추가 시간
    public const int BATTLEZONE_TIME_ADD_BY_INVITE = 300;

    // 활동 포인트
    public const int BATTLEZONE_ACTIVITY_DEFAULT = 5;
    public const int BATTLEZONE_ACITIVTY_INC_BY_CLOVER = 10;
    public const int BATTLEZONE_START_BY_CLOVER = 20;
    /// <summary>
    /// readonly fixes only the array reference. Any code can still overwrite its six elements (25,
    /// 10, 15, 20, 50, 60) at run time.
    /// </summary>
    public static readonly int[] BATTLEZONE_ACTIVITY_RATE = new int[] { 25, 10, 15, 20, 50, 60 };

    //========================================================================
    //============================= 상점 =====================================
    //========================================================================

    // VIP 클로버
    public const int SHOP_VIP_CLOVER = 50;
    public const int SHOP_VIP_CLOVER_INC_DAY = 5;

    // 베리 상점 무료 보상
    public const int BERRY_SHOP_FREE_REWARD = 1;

    // 상품 정보
    public const int HEART1_SHOP_DEC_BERRY = 20;
    public const int HEART3_SHOP_DEC_BERRY = 60;
    public const int HEART5_SHOP_DEC_BERRY = 100;
    public const int HEART8_SHOP_DEC_BERRY = 144;
    public const int HEART1_SHOP_INC_HEART = 1;
    public const int HEART3_SHOP_INC_HEART = 3;
    public const int HEART5_SHOP_INC_HEART = 5;
    public const int HEART8_SHOP_INC_HEART = 8;

    //========================================================================
    //============================= 기본 설정 ================================
    //========================================================================

    // 초기 구성
    public const int INIT_CLOVER = 20;
    public const int INIT_HEART = 5;
    public const int INIT_BERRY = 50;
    public const int INIT_CHESTNUT = 0;
    public const float INIT_NUTPOINT = 0f;
    public const float INIT_GOALPOINT = 50f;

    // 하트의 최대 수
    public const int MAX_HEART = 5;

    // 하트 충전 시간
    public const int HEART_REFILL_TIME_SEC = 30 * 60;

    // 필요 클로버 수
    public const int NEEDCLOVER = 10;

    //========================================================================
    //============================= 소셜 공유  ===============================
    //========================================================================

    // share message
    public const string FB_URL = "https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID";

    public const string FB_SHARE_IMAGEURL = "https://goo.gl/QeG4J4";

    //==============================
    public const string FB_SHARE_TITLE_KR = "펫vs.좀비2 : 좀비 바이러스";
    public const string FB_SHARE_CAPTION_KR = "감염된 펫이 있어도, 얼음으로 바뀐 펫이 있어도, 좀비가 자리를 바꿔도, 당황하지말고 매칭!!";
    public const string FB_SHARE_DESC_KR = "게임하는데 스트레스 받을 필요 있나요?!";
    //==============================
    public const string FB_SHARE_TITLE_EN = "Pet vs. Zombie 2 : Zombie Virus";
    public const string FB_SHARE_CAPTION_EN = "Even if infected pets or pets turned into ice, do not panic! JUST MATCHING!";
    public const string FB_SHARE_DESC_EN = "Do you need to be stressed to play game?";
    //==============================
    public const string FB_SHARE_TITLE_JP = "ペット対ゾンビ2 : ゾンビウイルス";
    public const string FB_SHARE_CAPTION_JP = "感染したペットやペットが氷に変わったとしても、慌てないでください! ジャストマッチ!";
    public const string FB_SHARE_DESC_JP = "あなたはゲームをするためにストレスを感じる必要がありますか?";
    //==============================
    public const string FB_SHARE_TITLE_CN = "宠物与僵尸2 : 僵尸病毒";
    public const string FB_SHARE_CAPTION_CN = "即使感染宠物或宠物变成冰，也不要惊慌! 一定要匹配!";
    public const string FB_SHARE_DESC_CN = "你需要强调玩游戏吗?";
    //==============================
    public const string FB_SHARE_TITLE_BR = "Pet vs. Zombie 2 : Virus do zombi";
    public const string FB_SHARE_CAPTION_BR = "Mesmo que animais de estimação infectados ou animais de estimação se transformem em gelo, não entre em pânico! APENAS MATCHING!";
    public const string FB_SHARE_DESC_BR = "Você precisa ser estressado para jogar?";

    //========================================================================
    //============================= Tapjoy  ===============================
    //========================================================================
    public const string TAPJOY_SDK_KEY = "YOUR_TAPJOY_SDK_KEY";

    // PlacementName
    public const string TAPJOY_OFFERWALL = "OfferWall";
    public const string TAPJOY_CLOSE_BERRY_SHOP = "CloseBerryShop";
    public const string TAPJOY_WORLDMAP = "Worldmap";
    public const string TAPJOY_LEVEL_CLEAR = "LevelClear";
    public const string TAPJOY_LEVEL_6 = "Level6";
    public const string TAPJOY_LEVEL_20 = "Level20";
    public const string TAPJOY_LEVEL_35 = "Level35";
    public const string AppLaunch = "AppLaunch";


    //========================================================================
    //============================= IGAWorks  ===============================
    //========================================================================
    
    public const int IGAWORKS_COUPON_SAMPLES = 246;

    /// <summary>
    /// The coupon type IDs run without gaps from 1 (Normal) to 14 (DQ_Special); the samples value
    /// above is not part of that run.
    /// </summary>
    public const int IGAWORKS_COUPON_Normal = 1;
    public const int IGAWORKS_COUPON_Special = 2;
    public const int IGAWORKS_COUPON_Day1 = 3;
    public const int IGAWORKS_COUPON_Day2 = 4;
    public const int IGAWORKS_COUPON_Day3 = 5;
    public const int IGAWORKS_COUPON_Unique = 6;
    public const int IGAWORKS_COUPON_Plus = 7;
    public const int IGAWORKS_COUPON_Month1 = 8;
    public const int IGAWORKS_COUPON_Month2 = 9;
    public const int IGAWORKS_COUPON_Month3 = 10;
    public const int IGAWORKS_COUPON_Wallet = 11;
    public const int IGAWORKS_COUPON_IndieS = 12;
    public const int IGAWORKS_COUPON_DQ_Normal = 13;
    public const int IGAWORKS_COUPON_DQ_Special = 14;
}
