/// <summary>
/// Start-up commands sent to the native side, as their text. INIT is Const's code 1; SENDID lies
/// outside the codes 1 to 11.
/// </summary>
public static class INIT_CMD
{
	public const int INIT = Const.NATIVE_CMD_INIT;
	public const int SENDID = 12;
}
