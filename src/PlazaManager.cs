/*
 * Runs the plaza menu scene: it spawns one roaming character per unlocked character index and
 * loops two vehicles across the view. MenuActive and MenuHide resume or pause both, switching the
 * frame rate between 60 and 30. Start must run first, since it fills roamAreas and the characters
 * list those two methods walk. MenuActive also moves FTUE step 3 to 4 and step 6 to 7, saving
 * after each change.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PlazaManager : MonoBehaviour {

	public GameObject roamAreaContainer;
	public BoxCollider2D[] roamAreas;

	private PlayerDataManager pdm;

	private List<PassengerCharacter> characters;

	public GameObject vehicle1;
	public GameObject vehicle2;

	/// <summary>
	/// Both vehicles head here, and every repeat restarts them at local X 20, so each pass crosses
	/// from X 20 to X -20 at Y 2.3.
	/// </summary>
	private Vector3 targetVehiclePos = new Vector3(-20, 2.3f, 0);

	private Tweener veh1Tweener;
	private Tweener veh2Tweener;

	// Use this for initialization
	void Start () {

		pdm = PlayerDataManager.Instance;

		roamAreas = roamAreaContainer.GetComponentsInChildren<BoxCollider2D>();
		characters = new List<PassengerCharacter>();

		initPassengerCharacters();
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	void MenuActive()
	{
		Application.targetFrameRate = 60;

		for(int i = 0; i < characters.Count; i++)
		{
			characters[i].doPolyNavMeshMove();
		}

		randomMoveVehicle();

		// FTUE check
		if(!PlayerDataManager.Instance.playerData.isFtueComplete)
		{
			if(PlayerDataManager.Instance.playerData.currentFtueStep == 3)
			{
				MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step02-OpenChest", MenuManager.Instance.gameObject.transform);
				PlayerDataManager.Instance.playerData.currentFtueStep = 4;
				PlayerDataManager.Instance.savePlayerData();
			}
			else if(PlayerDataManager.Instance.playerData.currentFtueStep == 6)
			{
				// Go to stage select page 1
				MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step05-GoToStageSelect", MenuManager.Instance.gameObject.transform);
				PlayerDataManager.Instance.playerData.currentFtueStep = 7;
				PlayerDataManager.Instance.savePlayerData();
			}
		}
	}

	void MenuHide()
	{
		Application.targetFrameRate = 30;

		for(int i = 0; i < characters.Count; i++)
		{
			characters[i].stopPolyNavMeshMove();
		}

		if(veh1Tweener != null)
			veh1Tweener.Pause();

		if(veh2Tweener != null)
			veh2Tweener.Pause();
	}

	void onTaxiComplete()
	{
		vehicle1.transform.localPosition = new Vector3(20, 2.3f, 0);
		// Chains itself through OnComplete, so the taxi loops with no end: each pass resets to X
		// 20, waits 0 to 6 s, then crosses in 10 to 15 s. Storing the new tween keeps MenuHide's
		// Pause and randomMoveVehicle's Play aimed at the current pass.
		veh1Tweener = vehicle1.transform.DOLocalMove(targetVehiclePos, Random.Range(10f, 15f)).SetDelay(Random.Range(0f, 6f)).SetEase(Ease.Linear).OnComplete(onTaxiComplete);
	}

	void onBusComplete()
	{
		vehicle2.transform.localPosition = new Vector3(20, 2.3f, 0);
		veh2Tweener = vehicle2.transform.DOLocalMove(targetVehiclePos, Random.Range(8f, 13f)).SetDelay(Random.Range(3f, 15f)).SetEase(Ease.Linear).OnComplete(onBusComplete);
	}
	void randomMoveVehicle()
	{
		// Tweens are built only on the first call, and later calls just resume the paused ones.
		// The first pass starts from wherever the vehicle sits, not from X 20.
		if(veh1Tweener == null)
			veh1Tweener = vehicle1.transform.DOLocalMove(targetVehiclePos, Random.Range(10f, 15f)).SetDelay(Random.Range(0f, 6f)).SetEase(Ease.Linear).OnComplete(onTaxiComplete);

		if(veh2Tweener == null)
			veh2Tweener = vehicle2.transform.DOLocalMove(targetVehiclePos, Random.Range(8f, 13f)).SetDelay(Random.Range(3f, 15f)).SetEase(Ease.Linear).OnComplete(onBusComplete);

		veh1Tweener.Play();
		veh2Tweener.Play();
	}



	void initPassengerCharacters()
	{
		List<int> unlockedList = new List<int>();
		for(int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++)
		{
			if(pdm.securePlayerData.charactersUnlocked[i] == true)
				unlockedList.Add(i);
		}

		// The int overload of Random.Range excludes its maximum, so the pick is 0 to Length-1.
		// roamAreas needs at least one collider once any character is unlocked.
		for(int i = 0; i < unlockedList.Count; i++)
		{
			// Random choose a roam area
			BoxCollider2D myRoam = roamAreas[Random.Range(0, roamAreas.Length)];

			// Get voice for this character
			AudioClip voClip = VOAudioBank.Instance.getAudioClip("RSR_VO_Character_" + unlockedList[i].ToString("D2"));

			GameObject newPC = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/PassengersUI/PC", this.transform);
			// Index 7, for example, gives the name PC_7_v2 and, through ToString("D2"), the voice
			// key RSR_VO_Character_07.
			newPC.name = "PC_" + unlockedList[i] + "_v2";

			// Find a place to spawn
			Bounds area = myRoam.bounds;
			float posX = Random.Range(area.min.x, area.max.x);
			float posY = Random.Range(area.min.y, area.max.y);
			newPC.transform.position = new Vector3(posX, posY, myRoam.transform.position.z);

			// Set ready
			PassengerCharacter pc = newPC.GetComponent<PassengerCharacter>();
			// A spawned prefab without a PassengerCharacter stays in the scene but is not tracked,
			// so MenuActive and MenuHide never move or stop it.
			if(pc != null)
			{
				pc.uid = unlockedList[i];
				// Each character gets every roam area, not just the one it spawned in.
				pc.roamArea = roamAreas;
				pc.voClip = new AudioClip[]{voClip};

				pc.isUI = false;
				pc.delayPerAction = 2f;


				pc.stopRandomMove();

				pc.addPolyNavAgent();
				pc.doPolyNavMeshMove();


				characters.Add(pc);
			}
		}
	}
}
