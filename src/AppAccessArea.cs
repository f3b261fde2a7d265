/// <summary>
/// Names the app area as none, the menu or the game.
/// </summary>
public enum AppAccessArea {
	NONE,
	MENU,
	GAME
}
