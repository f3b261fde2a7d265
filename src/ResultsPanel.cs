/*
 * Shows the end-of-stage results in three stages: showPanel resets the visuals, checkObjectives
 * scores the run and updates saved progress, and the animate coroutine reveals everything in a
 * timed sequence. checkObjectives must run before animate because it sets the fields animate
 * reads: objectiveStatus, isBasicObjective1Succeeded, isSpecialSuccessTextAnimationQueued and the
 * two chosen buttons. A fail reason shows that text in place of the stars. On a cleared stage, a
 * fail reason swaps the star reveal for a text reveal. Progress, coins and unlocks are saved
 * before any animation plays.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class ResultsPanel : MonoBehaviour {

	public GameManager gameManager;

	// UI Basic Stuff	
	public TextMeshProUGUI[] titleLabel;
	public TextMeshProUGUI[] objectivesLabel;
	public TextMeshProUGUI titleShadowLabel;
	public TextMeshProUGUI failReasonLabel;

	public GameObject starsPanel;
	public Image dimmer;

	// UI Star Stuff
	public Animator[] starAnimator;
	public Image[] starImage;
	public ParticleSystem[] confettiParticle;

	// UI Ribbon stuff
	public Image ribbonImage;
	public Sprite successRibbonImage;
	public Sprite failRibbonImage;

	public Transform ribbonObj;
	public Transform panelObj;

	// Option Buttons
	public GameObject successButtons;
	public GameObject failButtons;

	public Button successButton1;
	public Button successButton2;

	public Button failButton1;
	public Button failButton2;

	private Button button1;
	private Button button2;

	private string failText;

	// Gameplay Related	
	private bool[] objectiveStatus = new bool[3];

	private bool isBasicObjective1Succeeded;

	private bool isSpecialSuccessTextAnimationQueued;

	private int totalStarsEarned;





	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Every star and objective label is first dimmed to 0.27 alpha. animate later fades only the
	/// completed objectives back to full alpha, so the rest stay dim.
	/// </summary>
	public void showPanel(string failReason = null) // if failreason is supplied, then activate FAILED REASON label
	{
		// Reset buttons
		for(int i = 0; i < 3; i++)
		{
			starImage[i].color = new Color(0, 0, 0, 0.27f);
			objectivesLabel[i].color = new Color(0.64f, 0.58f, 0.58f, 0.27f);
		}
		

		// Failed Mode
		failText = failReason;
		// A null or empty reason leaves failReasonLabel's previous text in place.
		if(!string.IsNullOrEmpty(failText))
		{
			failReasonLabel.text = failText;
		}
		

		// Start hiding first
		dimmer.color = new Color(0, 0, 0, 0);
		// Scaled to zero so nothing shows during the 0.25 s wait at the start of animate.
		ribbonObj.localScale = Vector3.zero;
		panelObj.localScale = Vector3.zero;


		// Animate
		checkObjectives();
		StartCoroutine(animate());
	}


	public void onRetryClicked()
	{
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiGenericButton);
		
		// Loads the GameLoader scene by name, so that scene has to be listed in the build
		// settings.
		Application.LoadLevel("GameLoader");
	}

	/// <summary>
	/// Builds the second objective's label from the stage's objective2 type and the
	/// gameManager.objective2 count. For example, a FETCH_RASCALS_AMOUNT count of 2 reads "Fetch
	/// not more than 2 rascals", and a count of 0 or less reads "Do not fetch any rascals". A type
	/// with no case gives an empty string.
	/// </summary>
	private string getObjectiveString(StageInfo.ObjectiveType objective)
	{
		string str = string.Empty;
		switch(gameManager.currentStageInfo.objective2)
		{
		case StageInfo.ObjectiveType.DELIVER_HAPPY_PASSENGERS_AMOUNT:
			str = "Have " + gameManager.objective2 + " happy customers";
			break;
		case StageInfo.ObjectiveType.PASSENGERS_ABANDON_AMOUNT:
			str = gameManager.objective2 + " or less customers fled";
			break;
		case StageInfo.ObjectiveType.FETCH_RASCALS_AMOUNT:
			if(gameManager.objective2 <= 0) {
				str = "Do not fetch any rascals";
			} else {
				str = "Fetch not more than " + gameManager.objective2  + " rascals";
			}
			break;
		case StageInfo.ObjectiveType.GET_COMBO_2:
			str = "Get 'Combo 2' at least " + gameManager.objective2 + " times";
			break;
		case StageInfo.ObjectiveType.GET_COMBO_3:
			str = "Get 'Combo 3' at least " + gameManager.objective2 + " times";
			break;
		case StageInfo.ObjectiveType.GET_COMBO_4:
			str = "Get 'Combo 4' at least " + gameManager.objective2 + " times";
			break;
		case StageInfo.ObjectiveType.GET_POWERUP_STAMINA:
			str = "Pickup Stamina Boost " + gameManager.objective2 + " times";
			break;
		case StageInfo.ObjectiveType.GET_POWERUP_HAPPINESS:
			str = "Pickup Happiness Boost " + gameManager.objective2 + " times";
			break;
		case StageInfo.ObjectiveType.USE_WARP:
			str = "Use warp points " + gameManager.objective2 + " times";
			break;
		case StageInfo.ObjectiveType.USE_ERP:
			str = "Pass thru the ERP gantry " + gameManager.objective2 + " times";
			break;
		}
		return str;
	}

	void checkObjectives()
	{
		PlayerDataManager pm = PlayerDataManager.Instance;
		int stageNum = pm.tempStageNumToLoad;

		if(stageNum < 0)
		{
			MojoHelper.LogError("Current Stage Number at Results (" + stageNum + ") is faulty. Reverting to 0.");
		}






		// Check objectives
		for(int i = 0; i < objectiveStatus.Length; i++)
		{
			objectiveStatus[i] = false;
		}

		// Stars build on each other: objective 1 gives the first star, and objectives 2 and 3 are
		// checked only after it succeeds, so a failed run always scores 0.
		totalStarsEarned = 0;
		int[] passengersFerried = gameManager.getPassengerFerriedStatus();
		objectivesLabel[0].text = "Ferry " + gameManager.objective1 + " passengers";
		objectivesLabel[1].text = getObjectiveString(gameManager.currentStageInfo.objective2);
		objectivesLabel[2].text = "Unlock secret character";

		if(gameManager.isCompleteObjective1())
		{
			objectiveStatus[0] = true;
			totalStarsEarned++;

			// Unlock the next stage
			if(stageNum >= 0 && stageNum + 1 < pm.securePlayerData.stageUnlocked.Length)
			{
				// The bounds check keeps the last stage from writing past stageUnlocked. A
				// negative stageNum skips every progress write that follows.
				pm.securePlayerData.stageUnlocked[stageNum + 1] = true;
			}

			if(gameManager.isCompleteObjective2())
			{
				objectiveStatus[1] = true;
				totalStarsEarned++;
			}

			if(gameManager.isCompleteObjective3())
			{
				objectiveStatus[2] = true;
				totalStarsEarned++;

				// Unlock character
				if(stageNum >= 0 && stageNum < pm.securePlayerData.charactersUnlocked.Length)
				{
					if(pm.securePlayerData.charactersUnlocked[stageNum] == false)
					{
						// The message is the stage index, a bar, then objective3, such as "4|"
						// plus that value for stage index 4. It is queued only on the first
						// unlock.
						string msg = (stageNum).ToString() + "|" + gameManager.objective3;
						pm.addMessageToQueue("char_unlocked", msg);
					}
					pm.securePlayerData.charactersUnlocked[stageNum] = true;
				}
			}
		}




		// Reward more coins if this is the first time scoring more star in this stage.
		if(stageNum >= 0 && stageNum < pm.securePlayerData.stageScore.Length && totalStarsEarned > pm.securePlayerData.stageScore[stageNum])
		{
			// Coins equal the stars gained over the stored best: a best of 1 and a run of 3 adds 2
			// coins and records 3. Matching or scoring lower adds nothing.
			int coinsToAdd = totalStarsEarned - (int)pm.securePlayerData.stageScore[stageNum];
			pm.securePlayerData.stageScore[stageNum] = totalStarsEarned;
			pm.securePlayerData.coins += coinsToAdd;
		}


		// Save!
		pm.savePlayerData();






		// Animate
		if(objectiveStatus[0])
		{
			// Basic Objective 1 SURVIVED
			for(int i = 0; i < titleLabel.Length; i++)
			{
				titleLabel[i].text = "Stage Cleared";
			}
			ribbonImage.sprite = successRibbonImage;

			// On a cleared stage that also has a fail reason, the stars are hidden and animate
			// plays the text reveal instead of the star reveal.
			if(string.IsNullOrEmpty(failText))
			{
				starsPanel.SetActive(true);
				failReasonLabel.gameObject.SetActive(false);
			}
			else
			{
				starsPanel.SetActive(false);
				failReasonLabel.gameObject.SetActive(true);

				// Special appear by itself after ribbon animation finish
				isSpecialSuccessTextAnimationQueued = true;
			}


			successButtons.SetActive(true);
			failButtons.SetActive(false);

			button1 = successButton1;
			button2 = successButton2;

			isBasicObjective1Succeeded = true;





			// Analytics
			string stageLabel = (stageNum + 1).ToString();
			// The stage label is one-based, so stage index 0 is logged as "1", with the star count
			// sent as the event value.
			if(pm.googleAnalytics != null) {
				pm.googleAnalytics.LogEvent("Game Over", "Success", stageLabel, totalStarsEarned);
			}
		}
		else
		{
			// Basic Objective 1 FAILED
			for(int i = 0; i < titleLabel.Length; i++)
			{
				titleLabel[i].text = "Stage Failed";
			}
			ribbonImage.sprite = failRibbonImage;


			starsPanel.SetActive(false);
			failReasonLabel.gameObject.SetActive(true);


			successButtons.SetActive(false);
			failButtons.SetActive(true);

			button1 = failButton1;
			button2 = failButton2;

			isBasicObjective1Succeeded = false;




			// Analytics
			string stageLabel = (stageNum + 1).ToString();
			if(pm.googleAnalytics != null) {
				pm.googleAnalytics.LogEvent("Game Over", "Failed", stageLabel, totalStarsEarned);
			}
		}

		// Both chosen buttons start at zero scale, so they stay hidden until the end of animate.
		button1.gameObject.transform.localScale = Vector3.zero;
		button2.gameObject.transform.localScale = Vector3.zero;
	}




	/// <summary>
	/// Steps are spaced with WaitForSeconds: 0.25 s before the panel appears, 0.3 s for the panel,
	/// 0.3 s for the ribbon, then 0.5 s after the titles drop.
	/// </summary>
	IEnumerator animate()
	{
		yield return new WaitForSeconds(0.25f);





		// Animate panel container comes in
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultAppearBackgroundBanner);
		dimmer.DOFade(0.56f, 0.3f).SetUpdate(true);
		panelObj.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.InSine).SetUpdate(true);	
		yield return new WaitForSeconds(0.3f);

		// Start the ribbon spin which contains everything else
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultsAppearRibbon);
		ribbonObj.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.OutBack).SetUpdate(true);	
		// FastBeyond360 makes the 360 degree target spin a full turn instead of being read as no
		// change.
		ribbonObj.DORotate(new Vector3(0, 0, 360), 0.8f, RotateMode.FastBeyond360).SetEase(Ease.OutSine).SetUpdate(true);
		yield return new WaitForSeconds(0.3f);





		if(isBasicObjective1Succeeded)
		{
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultAppearText);
			
			// Both title labels bounce down to local Y 0 from wherever the prefab places them.
			titleLabel[0].transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
			titleLabel[1].transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
			
			yield return new WaitForSeconds(0.5f);
			
			




			// Animate stars only if it's not the special (100%) win
			if(!isSpecialSuccessTextAnimationQueued)
			{
				// Animate stars
				for(int i = 0; i < 3; i++)
				{
					// The stars start 0.3 s apart through the animator's animate bool, and the
					// confetti follows 0.1 s after the last star.
					starAnimator[i].SetBool("animate", true);
					yield return new WaitForSeconds(0.3f);
				}

				// Confetti
				yield return new WaitForSeconds(0.1f);
				for(int i = 0; i < 3; i++)
				{
					confettiParticle[i].Play();
				}
			}
			else
			{
				// Animate text instead, both objective text and the special condition
				failReasonLabel.transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
				
				{
					objectivesLabel[2].transform.localScale = starsPanel.transform.localScale;
					objectivesLabel[2].transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
				}
			}





			// Animate Objectives
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultObjectiveCompleted);
			yield return new WaitForSeconds(0.1f);
			// The 0.1 s step runs for all three entries, so the pacing stays the same no matter
			// which objectives were completed.
			for(int i = 0; i < 3; i++)
			{
				if(objectiveStatus[i])
				{
					starImage[i].DOFade(1, 0.25f).SetUpdate(true);				
					objectivesLabel[i].DOFade(1, 0.25f).SetUpdate(true);				
				}
				yield return new WaitForSeconds(0.1f);
			}

			
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultAppearText);
		
			titleLabel[0].transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
			titleLabel[1].transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
			
			yield return new WaitForSeconds(0.5f);
			
			// Animate objective fail
			failReasonLabel.transform.DOLocalMoveY(0, 0.35f).SetEase(Ease.OutBounce).SetUpdate(true);	
			AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultObjectiveFailed);
			yield return new WaitForSeconds(0.3f);
		}






		// Animate buttons
		yield return new WaitForSeconds(0.2f);
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultButtonAppear);
		// Each button jumps from zero to 1.25 scale and bounces down to 1 over 0.2 s. The second
		// button follows 0.2 s after the first.
		button1.gameObject.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		button1.gameObject.transform.DOScale(1, 0.2f).SetEase(Ease.OutBounce).SetUpdate(true);
		yield return new WaitForSeconds(0.2f);
		
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().resultButtonAppear);
		button2.gameObject.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		button2.gameObject.transform.DOScale(1, 0.2f).SetEase(Ease.OutBounce).SetUpdate(true);


	}
}
