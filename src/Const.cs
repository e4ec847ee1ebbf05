/*
 * Holds fixed native command codes, flag strings and ids together with mutable static settings
 * shared across the program. Although the class derives from MonoBehaviour, every member is const
 * or static, so none of them needs an instance.
 */
using UnityEngine;

public class Const : MonoBehaviour
{
    /// <summary>
    /// The command codes here run from 1 through 11 with no gaps, and each one is unique.
    /// </summary>
    public const int NATIVE_CMD_INIT = 1;
    public const int NATIVE_CMD_INIT_AD = 2;
    public const int NATIVE_CMD_HIDE_COVER = 3;
    public const int NATIVE_CMD_VIBRATE = 4;
    public const int NATIVE_CMD_SHOW_MORE = 5;
    //android显示视频广告
    public const int CMD_SHOW_VIEDO = 6;
    //android显示插屏广告
    public const int CMD_SHOW_INTERSTITIAL = 7;
    //android关闭视频广告
    public const int CMD_CLOSE_VIEDO = 8;
    //android关闭插屏广告
    public const int CMD_CLOSE_INTERSTITIAL = 9;
    //android显示banner广告
    public const int CMD_SHOW_BANNER = 10;
    //android关闭banner广告
    public const int CMD_HIDE_BANNER = 11;

    /// <summary>
    /// Static fields keep one value per process and hold these defaults until other code assigns
    /// them.
    /// </summary>
    public static bool adShow = false;
    public static bool permanent_banner = false;
    public static bool inference_status = false;
    public static bool little_native_ad = false;
    public static bool box_status = false;
    public static bool table_screen = false;
    public static int table_screen_rate = 50;
    public static int interstitialRate = 0;
    public static int notchHeight = 0;
    public static bool forceToExit = false;
    public static bool excludeForce = true;
	public static bool autoVedio = false;

	/// <summary>
	/// FLAG_TRUE and FLAG_FALSE store the flag as the text "1" or "0", not as a bool.
	/// </summary>
	public const string FLAG = "flag";
    public const string FLAG_TRUE = "1";
    public const string FLAG_FALSE = "0";

    public const int GAME_ID = 1027;
    public const int PLAT_ID = 1117;
    public const int VERSION_CODE = 1100;
    public const string SERVER_URL = "https://game.example/s/SwitchingState.aspx";
}
