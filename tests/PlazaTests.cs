/*
 * Tests the plaza screen: it spawns one wandering character for each unlocked character flag and
 * keeps them inside the roam area's collider bounds. It also moves a vehicle, freezes everything
 * while hidden, and advances the tutorial when shown at certain steps. BuildPlaza assembles the
 * plaza while inactive, wires the roam area, then activates it and runs one frame so the manager
 * starts with its fields set. The tests then drive it with MenuActive and MenuHide messages and
 * engine frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The plaza – one wandering character for each unlocked character.
public class PlazaTests : GameTest {
	GameObject plaza;
	BoxCollider2D area;

	// The plaza's content root with its roam area, and the menu manager the tutorial hints hang on.
	void BuildPlaza() {
		new GameObject("MenuManager").AddComponent<MenuManager>();
		plaza = new GameObject("Plaza");
		// Kept inactive so the manager's startup does not run before roamAreaContainer is assigned
		// below.
		plaza.SetActive(false);
		PlazaManager manager = plaza.AddComponent<PlazaManager>();
		manager.roamAreaContainer = new GameObject("RoamAreas");
		manager.roamAreaContainer.transform.SetParent(plaza.transform);
		GameObject a = new GameObject("Area");
		a.transform.SetParent(manager.roamAreaContainer.transform);
		a.transform.position = new Vector3(1, -2, 0);
		area = a.AddComponent<BoxCollider2D>();
		area.size = new Vector2(8, 3);
		plaza.SetActive(true);
		Engine.RunFrame();
	}

	PassengerCharacter[] Characters { get { return plaza.GetComponentsInChildren<PassengerCharacter>(); } }
	Vector3[] Positions { get { return Characters.Select(c => c.transform.position).ToArray(); } }

	[Fact]
	public void UnlockedCharactersWalkInsideThePlazaAndStopWhenItHides() {
		PlayerDataManager.Instance.securePlayerData.charactersUnlocked[3] = true;
		PlayerDataManager.Instance.securePlayerData.charactersUnlocked[7] = true;
		BuildPlaza();
		// Only flags 3 and 7 are set, and the characters come out in ascending index order.
		Assert.Equal(new[] { "PC_3_v2", "PC_7_v2" }, Characters.Select(c => c.name));

		plaza.SendMessage("MenuActive");
		Assert.Equal(60, Application.targetFrameRate);
		Vector3[] start = Positions;
		Vector3 vehicleStart = plaza.GetComponent<PlazaManager>().vehicle1.transform.localPosition;
		// Runs 1200 frames (20 × 60), checking all positions on every one.
		for (int f = 0; f < 20 * 60; f++) {
			Engine.RunFrame();
			Assert.All(Positions, p => { Assert.InRange(p.x, area.bounds.min.x, area.bounds.max.x); Assert.InRange(p.y, area.bounds.min.y, area.bounds.max.y); });
		}
		// Zip pairs positions by index, so this relies on GetComponentsInChildren returning the
		// characters in the same order each time.
		Assert.All(start.Zip(Positions), s => Assert.NotEqual(s.First, s.Second));
		Assert.All(Characters, c => Assert.Contains("Idle", c.animatorGame.statesPlayed));
		Assert.NotEqual(vehicleStart, plaza.GetComponent<PlazaManager>().vehicle1.transform.localPosition);

		plaza.SendMessage("MenuHide");
		Assert.Equal(30, Application.targetFrameRate);
		Vector3[] hidden = Positions;
		Vector3 vehicleHidden = plaza.GetComponent<PlazaManager>().vehicle1.transform.localPosition;
		// Ten seconds of game time pass while hidden, yet the character and vehicle positions must
		// stay identical.
		RunUntil(Time.time + 10f);
		Assert.Equal(hidden, Positions);
		Assert.Equal(vehicleHidden, plaza.GetComponent<PlazaManager>().vehicle1.transform.localPosition);

		plaza.SendMessage("MenuActive");
		RunUntil(Time.time + 0.5f);
		Assert.All(hidden.Zip(Positions), s => Assert.NotEqual(s.First, s.Second));
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(3, 4, "FTUE-Step02-OpenChest")]
	[InlineData(6, 7, "FTUE-Step05-GoToStageSelect")]
	[InlineData(5, 5, null)]
	public void ShowingThePlazaAdvancesTheTutorialFromStepsThreeAndSix(int step, int next, string hint) {
		PlayerDataManager.Instance.playerData.currentFtueStep = step;
		BuildPlaza();
		plaza.SendMessage("MenuActive");

		GameObject[] hints = GameObject.FindGameObjectsWithTag("FTUE");
		Assert.Equal(hint == null ? new string[0] : new[] { hint }, hints.Select(h => h.name.Replace("(Clone)", "")));
		Assert.All(hints, h => Assert.Same(MenuManager.Instance.transform, h.transform.parent));
		Assert.Equal(next, PlayerDataManager.Instance.playerData.currentFtueStep);
		// Reassigning the path reads the prefs file again, so the load below sees what was written
		// to disk.
		PlayerPrefs.FilePath = prefsFile;
		if (hint != null) Assert.Equal(next, DataManager.Load<PlayerData>("playerData").currentFtueStep);
		Assert.Empty(Engine.Exceptions);
	}
}
