/// <summary>
/// Holds the levels before and after a level-up, its rewards, and whether they were doubled.
/// </summary>
public class LevelUp {
	public int prevLevel;
	public int newLevel;
	public SavedDataTU rewards;
	public bool doubled;
}
