/// <summary>
/// Ad commands sent to and answered by the native side; the numbers are Const's command codes.
/// </summary>
public enum ADS_PLAY_CMD
{
	PLAY_VIDEO = 6,
	ADD_INSERTSCREEN = 7,
	PLAY_ADS_SUCCESS = 8,
	INSERTSCREEN_SUCCESS = 9,
	SHOWBAMNNER = 10,
	HIDEBAMNNER = 11
}
