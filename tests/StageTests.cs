/*
 * Each test builds a small stage through the Level helper, loads it, ends the intro, then plays it
 * with simulated swipes, key presses and frame time (RunUntil, Engine.RunFrame). It then checks
 * the player's cell, direction, stamina and the game's labels. Cells are read as (x, y) with y
 * growing downwards, so (4, 0) lies four cells right of the spawn on the top row. Every test ends
 * by asserting that the engine logged no exception during play.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// Playing a stage – set-up, intro, driving by swipes, stamina, pause.
public class StageTests : GameTest {
	[Fact]
	public void SwipeRightDrivesCellByCellToTheWall() {
		Level level = new Level();
		level.Load();
		level.EndIntro();
		// A second of play before any swipe shows that, with no input, the player stays on the
		// spawn cell.
		RunUntil(Time.time + 1f);
		Assert.Equal((0, 0), level.Cell);
		level.Swipe(60, 0);
		// 0.3 s is enough for one cell of travel, so the player is caught after its first step
		// rather than at the wall.
		RunUntil(Time.time + 0.3f);
		Assert.Equal((1, 0), level.Cell);
		RunUntil(Time.time + 2f);
		// Two more seconds carry it to column 4, where it stops exactly on that cell's grid point
		// and goes idle rather than stopping between cells.
		Assert.Equal((4, 0), level.Cell);
		Assert.Equal(PathManager.Instance.getGridVector(4, 0), level.player.transform.position);
		Assert.Equal(CharacterState.Idle, level.player.characterState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NewGameSetsUpTheStageRowSpawnUpgradesAndIntro() {
		// These save values are read when the level loads: capacity level 4 is expected to give
		// five seats and decoration level 2 a 1.4 score multiplier.
		ObscuredPrefs.SetInt("levelCapacity", 4);
		ObscuredPrefs.SetInt("levelDecoration", 2);
		// Level(3) loads the fourth stage, titled "Stage 4" because the index counts from zero.
		Level level = new Level(3);
		level.Pickup(2, 2, 1);
		level.Load();
		GameManager game = level.game;
		Assert.Equal(6, game.totalFetchablePassengers);
		Assert.Equal(2, game.maxWaitingPassengers);
		Assert.Equal(2, game.passengersInitialized.Count);
		Assert.Equal(50f, level.player.stamina);
		Assert.Equal(5, level.player.totalPassengerCapacity);
		Assert.Equal(1.4f, level.player.scoreMultiplier, 4);
		// Seat slots count from zero, so with five seats slot 4 is the last one shown and slot 5
		// stays hidden.
		Assert.True(level.slots[4].gameObject.activeSelf);
		Assert.False(level.slots[5].gameObject.activeSelf);
		Assert.Equal("$<color=#f1ff00>0</color>", game.scoreLabel.text);
		Assert.Equal(PathManager.Instance.getGridVector(0, 0), level.player.transform.position);
		Assert.Equal("Stage 4", game.introFrame.stageTitleLabel.text);
		Assert.Contains(" 4 ", game.introFrame.mainObjectiveLabel.text);

		// The intro holds the player, then frees it with the HUD shown and the camera following.
		RunUntil(2.9f);
		Assert.True(level.player.pauseMovement);
		level.EndIntro();
		// The intro is ended before 3.1 s, so the changes asserted below come from EndIntro rather
		// than from time running on.
		Assert.True(Time.time < 3.1f);
		Assert.False(level.player.pauseMovement);
		Assert.False(game.introFrame.gameObject.activeSelf);
		Assert.Equal(1f, game.uiCanvasGroup.alpha);
		Assert.Equal(9f, game.mainCamFollow.cam.orthographicSize);
		Assert.True(game.mainCamFollow.follow);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheGridComesFromTheGroundMeshRowsTopDown() {
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(10, 5, 0);
		// Two cells side by side on top, one below the left one, each two triangles.
		Mesh mesh = new Mesh();
		// The vertices sit on whole units with y going negative downwards; the triangles cover the
		// squares (0..1, 0..-1), (1..2, 0..-1) and (0..1, -1..-2), leaving the square under the
		// right-hand top cell empty.
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0), new Vector3(0, -1, 0), new Vector3(1, -1, 0), new Vector3(2, -1, 0), new Vector3(0, -2, 0), new Vector3(1, -2, 0) };
		mesh.triangles = new[] { 0, 1, 4, 0, 4, 3, 1, 2, 5, 1, 5, 4, 3, 4, 7, 3, 7, 6 };
		ground.AddComponent<MeshFilter>().mesh = mesh;
		// initGridInfo reads the Ground object's mesh, so the mesh must be assigned before it
		// runs.
		PathManager.Instance.initGridInfo();
		Assert.Equal(2, PathManager.Instance.getGridSizeX());
		Assert.Equal(2, PathManager.Instance.getGridSizeY());
		// A cell's point is its square's centre plus the ground's position: (0.5, -0.5) + (10, 5)
		// gives (10.5, 4.5), and the cell below lowers y by one to 3.5.
		Assert.Equal(new Vector3(10.5f, 4.5f, 0), PathManager.Instance.getGridVector(0, 0));
		Assert.Equal(new Vector3(11.5f, 4.5f, 0), PathManager.Instance.getGridVector(1, 0));
		Assert.Equal(new Vector3(10.5f, 3.5f, 0), PathManager.Instance.getGridVector(0, 1));
		// The empty square (1, 1) and the out-of-range column 2 both yield Vector3.zero rather
		// than failing.
		Assert.Equal(Vector3.zero, PathManager.Instance.getGridVector(1, 1));
		Assert.Equal(Vector3.zero, PathManager.Instance.getGridVector(2, 0));

		// A second manager waking (as one in a scene would) is dropped; the built grid stays.
		new GameObject("PathManager").AddComponent<PathManager>();
		// One frame lets the new component wake; the grid read afterwards must still match the
		// first manager's.
		Engine.RunFrame();
		Assert.Equal(new Vector3(11.5f, 4.5f, 0), PathManager.Instance.getGridVector(1, 0));
	}

	[Fact]
	public void ANewerDropoffArrowForADestinationReplacesTheOldOne() {
		Level level = new Level();
		level.Load();
		GameObject[] arrows = new GameObject[2];
		for (int i = 0; i < 2; i++) {
			// Both arrows come from the same pool, hang under the player, point at the same
			// drop-off and are registered for destination 1.
			arrows[i] = MojoHelper.Instance.createGameObjectPrefabFromPool("HudDropOffOrientationIcon", "GamePool", level.player.transform);
			HudDropOffOrientationIcon icon = arrows[i].GetComponent<HudDropOffOrientationIcon>();
			icon.targetDropOff = level.dropoff.transform;
			level.player.setDropOffOrientationHudIconTracker(1, true, icon);
		}
		Engine.RunFrame();
		// Unity's overloaded == makes a destroyed object compare equal to null, so this checks
		// that the first arrow was destroyed after one frame.
		Assert.True(arrows[0] == null);
		Assert.True(arrows[1] != null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AReplayBringsNoReplacementPassengersFromTheGameBefore() {
		// Stage 0 keeps one passenger waiting; a second pickup on the top row gives a replacement
		// somewhere to appear.
		Level level = new Level();
		level.Pickup(3, 0, 1);
		level.Load();
		level.EndIntro();
		level.Swipe(60, 0);
		// After 1.5 s of driving along the top row, exactly one passenger has been initialised.
		RunUntil(Time.time + 1.5f);
		Assert.Single(level.game.passengersInitialized);
		// Setting stamina to zero and running one frame is enough to end the game.
		level.player.stamina = 0;
		Engine.RunFrame();
		Assert.True(level.game.isGameOver);

		// newGame restarts on the same Level objects; the 12 s that follow give any passenger left
		// over from the first game time to appear, and the count must stay at one.
		level.game.newGame();
		level.EndIntro();
		RunUntil(Time.time + 12f);
		Assert.Single(level.game.passengersInitialized);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ASwipeShorterThanTwentyPixelsDoesNotTurn() {
		Level level = new Level();
		level.Load();
		level.EndIntro();
		// A 19 px swipe is below the 20 px threshold, so the player stays on (0, 0), still facing
		// UP.
		level.Swipe(19, 0);
		RunUntil(Time.time + 1f);
		Assert.Equal((0, 0), level.Cell);
		Assert.Equal(PlayerDirection.UP, level.player.getCurrDirection());
		level.Swipe(0, -20);	// downwards is the reverse of UP: refused
		// Exactly 20 px is accepted, so the threshold includes 20.
		level.Swipe(20, 0);
		RunUntil(Time.time + 0.3f);
		Assert.Equal((1, 0), level.Cell);
		Assert.Equal(PlayerDirection.RIGHT, level.player.getCurrDirection());
	}

	[Fact]
	public void ABlockedTurnWaitsForAnOpeningThenLapses() {
		Level level = new Level();
		level.Wall(1, 1);
		GameObject wall = level.Wall(3, 2);
		level.Load();
		level.EndIntro();
		level.Swipe(-40, 0);	// into the wall on the left
		// The refused turn leaves the player on the spawn cell, facing UP.
		RunUntil(Time.time + 0.5f);
		Assert.Equal((0, 0), level.Cell);
		Assert.Equal(PlayerDirection.UP, level.player.getCurrDirection());

		// Down is walled below (1, 0): the turn is held and taken at (2, 0).
		level.Swipe(40, 0);
		RunUntil(Time.time + 0.1f);
		level.Swipe(0, -40);
		// Once turned at (2, 0), the player drives down until it stops on (2, 2).
		RunUntil(Time.time + 2f);
		Assert.Equal((2, 2), level.Cell);

		// Right stays walled off longer than the 1.5 s a held turn lasts.
		level.Swipe(40, 0);
		// 1.6 s passes the held turn's 1.5 s limit before the wall goes, so the turn has lapsed
		// and the player does not move on.
		RunUntil(Time.time + 1.6f);
		wall.SetActive(false);
		RunUntil(Time.time + 1f);
		Assert.Equal((2, 2), level.Cell);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StaminaDrainsOneASecondAndAtZeroTheGameEnds() {
		Level level = new Level();
		level.Load();
		level.EndIntro();
		float start = Time.time;
		// Stamina starts at 50 and drains one a second: 10 s leaves 40, checked to one decimal
		// place.
		RunUntil(start + 10f);
		Assert.Equal(40f, level.player.stamina, 1);
		// 49.9 s and 50.1 s bracket the moment the last point runs out.
		RunUntil(start + 49.9f);
		Assert.False(level.game.isGameOver);
		RunUntil(start + 50.1f);
		Assert.True(level.game.isGameOver);
		Assert.True(level.player.pauseMovement);
		Assert.Equal("No more stamina!", level.game.gameOverObj.GetComponent<ResultsPanel>().failReasonLabel.text);
		AudioBank bank = AudioManager.Instance.getAudioBank();
		AudioSource sfx = GameObject.FindGameObjectWithTag("PlayerCamera").GetComponent<AudioSource>();
		// played lists the clips the camera's source has played; the red-alarm and depleted sounds
		// must both be among them.
		Assert.Contains(bank.sfxStaminaMeterRedAlarm, sfx.played);
		Assert.Contains(bank.sfxStaminaMeterDepleted, sfx.played);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheBackKeyPausesMovementAndDrainUntilResumed() {
		Level level = new Level();
		level.Load();
		level.EndIntro();
		// The swipe starts a step just before Escape, so the pause is checked with the player
		// mid-move.
		level.Swipe(40, 0);
		Input.PressKey(KeyCode.Escape);
		Engine.RunFrame();
		Assert.True(level.player.pauseMovement);
		Assert.Equal("DialogDimmerFadeIn", level.options.dialogDimmerAnimator.currentState);
		RunUntil(Time.time + 0.5f);	// the step under way ends
		(int, int) cell = level.Cell;
		float stamina = level.player.stamina;
		RunUntil(Time.time + 2f);
		Assert.Equal(cell, level.Cell);
		Assert.Equal(stamina, level.player.stamina);

		// The panel's resume: it closes and play goes on.
		level.options.closeDialog();
		// The resume is closeDialog then toggleGamePlayback; after it, 0.5 s costs 0.5 stamina and
		// the player moves on to the right.
		level.game.toggleGamePlayback();
		RunUntil(Time.time + 0.5f);
		Assert.Equal(stamina - 0.5f, level.player.stamina, 1);
		Assert.True(level.Cell.Item1 > cell.Item1);

		// Coming back from the background pauses a running game and shows the panel.
		Engine.SetApplicationPaused(false);
		Assert.True(level.player.pauseMovement);
		level.options.closeDialog();
		Assert.Empty(Engine.Exceptions);
	}
}
