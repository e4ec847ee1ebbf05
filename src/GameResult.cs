/// <summary>
/// Holds a game's score, the currency won, and whether it was doubled.
/// </summary>
public class GameResult {
	public int score;
	public int currencyWon;
	public bool doubled;
}
