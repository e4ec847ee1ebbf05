/// <summary>
/// Ad commands sent to and answered by the native side: Const's command codes, which travel as
/// their text.
/// </summary>
public static class ADS_PLAY_CMD
{
	public const int PLAY_VIDEO = Const.CMD_SHOW_VIEDO;
	public const int ADD_INSERTSCREEN = Const.CMD_SHOW_INTERSTITIAL;
	public const int PLAY_ADS_SUCCESS = Const.CMD_CLOSE_VIEDO;
	public const int INSERTSCREEN_SUCCESS = Const.CMD_CLOSE_INTERSTITIAL;
	public const int SHOWBAMNNER = Const.CMD_SHOW_BANNER;
	public const int HIDEBAMNNER = Const.CMD_HIDE_BANNER;
}
