using UnityEngine;

public static class Game {

	public enum GameState { Start, Playing, GameOver }

	public static GameState gameState;

	// The best distance score, kept in PlayerPrefs between runs.
	public static int bestScore = PlayerPrefs.GetInt("BestScore", 0);

	public static void SaveGameSettings(){
		PlayerPrefs.SetInt("BestScore", bestScore);
	}
}
