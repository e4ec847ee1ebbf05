/// <summary>
/// Start-up commands sent to the native side. INIT is Const's code 1; SENDID lies outside the
/// codes 1 to 11.
/// </summary>
public enum INIT_CMD
{
	INIT = 1,
	SENDID = 12
}
