/*
 * Holds the tuning numbers, the text separators and the preference keys shared across the game. It
 * also has four static flags that make up the game's state. GameManager reads these flags every
 * frame to choose between playing, losing and winning, and GameSaveEntity uses the separators to
 * write and read its save text.
 */
using System;

public class GlobalConstants
{
    /// <summary>
    /// Applied to balls only when they are dropped on game over, together with BALL_DEFAULT_MASS.
    /// </summary>
    public const float GRAVITY_SCALE = 3.0f;
    public const float BALL_DEFAULT_MASS = 0.5f;

    public const float WHEEL_VORTEX_DURATION_IN_SEC = 1.0f;
    public const float WHEEL_VORTEX_DELAY_IN_SEC = 0.8f;

    public const float BALL_WEIGHT_ON_WHEEL = 50;

    public const float TOOPTIP_VISIBLE_DURATION_IN_SEC = 1;
    public const float TOOPTIP_FADE_DURATION_IN_SEC = 2;
    public const float INVALID_LEVEL_TOOPTIP_VISIBLE_DURATION_IN_SEC = 1;
    public const float INVALID_LEVEL_TOOPTIP_FADE_DURATION_IN_SEC = 0.5f;
    public const float INVALID_LEVEL_TOOPTIP_FADE_DURATION_ON_WIN_LOSESCREEN_IN_SEC = 1.0f;
    public const float WHEEL_SLOW_BONUS_DURATION_IN_SEC = 20f;
    public const float WHEEL_SLOW_BONUS_SLOW_AMOUNT = 2;
    public const float BONUS_FADE_OUT_DURATION_IN_SEC = 1.0f;
    public const float BONUS_COIN_IMAGES_DISPLAY_INTERVAL_IN_SEC = 2.0f;
    public const float BONUS_COIN_IMAGES_FADE_INTERVAL_IN_SEC = 1.0f;

    public const float NEXT_LEVEL_LOAD_TIME_IN_SEC = 0.0f;

    public const float GAME_OVER_DROP_BALL_DURATION_IN_SEC = 0.7f;

    /// <summary>
    /// These are static fields, not constants, so they are changed at run time and hold shared
    /// state across scenes.
    /// </summary>
    public static bool GAME_OVER = false;

    public static bool GAME_OVER_PROGRESS;

    public static bool LEVEL_WIN;

    public static bool LEVEL_WIN_PROGRESS;

    public const String UI_BONUS_SEPERATOR_CROSS = " x";
    public const String WHITESPACE = " ";
    /// <summary>
    /// Each string separator must equal its char twin below, because saving uses the strings and
    /// parsing uses the chars.
    /// </summary>
    public const String SQUARE = "#";
    public const String DOUBLE_DOT = ":";


    public const char SQUARE_CHAR = '#';
    public const char DOUBLE_DOT_CHAR = ':';

    public const String GAME_PREF_NAME = "bcPrefGame";

    public const String ZPLAYER_PREFS_USER = "YOUR_PREFS_SALT";
    public const String ZPLAYER_PREFS_PASS = "YOUR_PREFS_PASSWORD";
    public const String LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

    public const String WIN_ANALYTIC_PREF = "bcWinCount";
    public const String LOSE_ANALYTIC_PREF = "bcLoseCount";


    public const string BANNER_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
    public const string INS_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    public const String LAST_INS_AD_DISPLAY_TIME_IN_MS_KEY = "LAST_INS_AD_DISPLAY_TIME_IN_MS_KEY";

    public const long INS_AD_DISPLAY_FREE_COIN_BONUS_INTERVAL_IN_MS = 180000; //3 min
    public const long INS_AD_DISPLAY_FREE_COIN_BONUS_INTERVAL_REWARDED_IN_MS = 60000;

    public const long FREE_COIN_BONUS_INTERVAL_IN_MS  = 86400000; //24 hours

    public const int FREE_SLOW_BONUS_LEVEL_INTERVAL = 10;

    /// <summary>
    /// 60 × 60 × 1000 = 3600000.
    /// </summary>
    public const long HOUR_IN_MS = 3600000;
    public const long MIN_IN_MS = 60000;

    public const String SOUND_ON_OFF_STATUS = "SOUND_ON_OFF_STATUS";

    /// <summary>
    /// GameManager compares the fail count against this and also uses it as a modulus on the level
    /// number.
    /// </summary>
    public const int DISPLAY_FAIL_POPUP_COUNT_INTERVAL = 10;

    /// <summary>
    /// Serves both as the stack's move-up tween duration and as the cooldown between throws.
    /// </summary>
    public const float BALL_MOVE_UP_TIME_INTERVAL_AS_SEC = 0.11f;

    public const float LEVEL_TEXT_FADE_OUT_TIME_IN_SEC = 5;

    /// <summary>
    /// Sets how many pixels map to one world unit.
    /// </summary>
    public const int PIXEL_PER_UNIT = 100;

    public const int POPUP_BG_MIN_WIDTH_UI = 1200;
    public const int POPUP_BG_MIN_HEIGH_UI = 250;
    public const int POPUP_SHOP_ONLY_PREF_HEIGHT_MIN = 70;

}
