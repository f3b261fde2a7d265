/*
 * Holds the game's audio clips as fields assigned in the inspector, grouped as menu and in-game
 * music, passenger, VIP, rickshaw, stamina, results, trivia and customization sounds. Other code
 * reads clips from this one component instead of holding its own references. AudioManager loads it
 * from a prefab and hands it out through getAudioBank. The only logic here is two helpers that
 * pick a random clip from the male or female general passenger arrays. Start and Update do
 * nothing.
 */
using UnityEngine;

public class AudioBank : MonoBehaviour
{
	public AudioClip bgmMenu;
	public AudioClip[] bgmInGame;
	public AudioClip ambientClip1;

	public AudioClip sfxStartObjectiveScreen;
	public AudioClip sfxPassengerNewAppear;
	public AudioClip sfxPassengerAppear;
	public AudioClip sfxPassengerPickup;
	public AudioClip sfxPassengerDropoff;
	public AudioClip sfxPassengerMoodAngry;
	public AudioClip sfxVipAppear;
	public AudioClip sfxVipCountdown;
	public AudioClip sfxRascalAppear;
	public AudioClip sfxRascalDisappear;
	public AudioClip sfxRascalPickup;
	public AudioClip sfxCapacityFull;
	public AudioClip sfxStageComplete;
	public AudioClip sfxStageFail;

	public AudioClip uiSwipe;
	public AudioClip uiStartStage;

	public AudioClip sfxRickshawPull;
	public AudioClip sfxRickshawLoop;
	public AudioClip sfxRickshawStop;

	public AudioClip sfxStaminaERP;
	public AudioClip sfxPowerupPickup;
	public AudioClip sfxStaminaMeterRedAlarm;
	public AudioClip sfxStaminaMeterDepleted;

	public AudioClip[] sfxPassengerDropoffCombo;
	public AudioClip[] sfxPassengerPickupVO;
	public AudioClip[] sfxPassengerImpatientVOFemale;
	public AudioClip[] sfxPassengerImpatientVOMale;
	public AudioClip[] sfxPassengerGeneralMale;
	public AudioClip[] sfxPassengerGeneralFemale;

	public AudioClip sfxObjectiveProgressStarAchievedPart1;
	public AudioClip sfxObjectiveProgressStarAchievedPart2;
	public AudioClip[] sfxStageObjectiveStars;
	public AudioClip sfxResultsBoxPopout;
	public AudioClip sfxResultsFireworks;
	public AudioClip sfxNewDiscoveryLight;
	public AudioClip resultAppearBackgroundBanner;
	public AudioClip resultsAppearRibbon;
	public AudioClip resultAppearText;
	public AudioClip resultObjectiveCompleted;
	public AudioClip resultObjectiveFailed;
	public AudioClip resultButtonAppear;

	public AudioClip uiNegative;
	public AudioClip uiUnlock;
	public AudioClip uiGenericButton;

	public AudioClip sfxTriviaClick;
	public AudioClip sfxTriviaCorrect;
	public AudioClip sfxTriviaWrong;
	public AudioClip sfxTriviaUnlockTreasure;
	public AudioClip sfxSelectItemPanel;

	public AudioClip sfxCustomizeChangeSuccess;
	public AudioClip sfxCustomizeChangeLocked;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
	/// Length-1; with 4 clips it returns index 0, 1, 2 or 3. With an empty array, Range(0, 0)
	/// returns 0 and the indexing throws IndexOutOfRangeException.
	/// </summary>
	public AudioClip getRandomGeneralMale()
	{
		int clipIndex = UnityEngine.Random.Range(0, sfxPassengerGeneralMale.Length);
		return sfxPassengerGeneralMale[clipIndex];
	}

	/// <summary>
	/// Works like getRandomGeneralMale on the female array, with the same range rule and the same
	/// result on an empty array.
	/// </summary>
	public AudioClip getRandomGeneralFemale()
	{
		int clipIndex = UnityEngine.Random.Range(0, sfxPassengerGeneralFemale.Length);
		return sfxPassengerGeneralFemale[clipIndex];
	}
}
