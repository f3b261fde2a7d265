// The spawn marker's x rotation in degrees is cast to this (GameManager.getPlayerSpawnPoint), so 0 = NULL, 1 = UP ... 4 = RIGHT.
public enum PlayerDirection {
	NULL,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	NEUTRAL,
	PRESERVE
}
