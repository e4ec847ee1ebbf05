/// <summary>
/// Categories of the saved inventory keys. The numbers are saved, so they must not change.
/// </summary>
public enum SavedDataTUCategory
{
	CURRENCY = 0,
	BEST_SCORE_DEFAULT = 1,
	NO_AD = 2,
	PLAYER_LEVEL = 3
}
