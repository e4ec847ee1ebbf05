/// <summary>
/// Score thresholds for fire mode. The unlock score is the full mark of the button's gauge.
/// </summary>
[System.Serializable]
public class FireModeDef {
	public int fireModeUnlockScore;
	public int fireModeExtraBallScore;
	public int fireModeTargetScore;
}
