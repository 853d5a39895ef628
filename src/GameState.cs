public enum GameState
{
	MainMenu,
	SelectLevel,
	Playing,
	Finish,
	Failed,
	Hint,
	RateUs
}
