/*
 * Drives the title and subtitle over a horizontally snapping stage menu and keeps its scroll page
 * across menu visits. MenuHide stores the current page in PlayerDataManager, and MenuActive jumps
 * back to it and refreshes the labels. Character album mode skips both of these, along with the
 * FTUE check that moves step 7 to 8 and marks FTUE complete.
 */
using UnityEngine;
using TMPro;

public class StageMenuManager : MonoBehaviour {

	public bool isCharAlbum;

	public TextMeshProUGUI titleLabel;
	public TextMeshProUGUI subtitleLabel;

	public string[] titleStrs;
	public string[] subtitleStrs;

	public int startingLabelIndex;

	public HorizontalScrollSnap hScrollSnap;

	public GameObject uiRoot;
	public Animator dialogAnimator;

	// Use this for initialization
	void Start () {
		setLabels(startingLabelIndex);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void MenuActive()
	{
		if(!isCharAlbum)
		{
			hScrollSnap.GoToScreenImmediate(PlayerDataManager.Instance.tempStageMenuScrollScreenIndex);
			refreshLabel();



			// FTUE check
			if(!PlayerDataManager.Instance.playerData.isFtueComplete && PlayerDataManager.Instance.playerData.currentFtueStep == 7)
			{
				MojoHelper.Instance.createGameObjectPrefab("Prefabs/UI/FTUE-Step06-GoToStage2", MenuManager.Instance.gameObject.transform);
				PlayerDataManager.Instance.playerData.currentFtueStep = 8;
				PlayerDataManager.Instance.playerData.isFtueComplete = true;
				PlayerDataManager.Instance.savePlayerData();
			}
		}



	}

	void MenuHide()
	{
		if(!isCharAlbum)
		{
			PlayerDataManager.Instance.tempStageMenuScrollScreenIndex = hScrollSnap.getCurrentScreenIndex();
		}
	}










	public void nextLabel()
	{
		startingLabelIndex++;
		// Clamped to the last title. With an empty titleStrs the index becomes −1, and setLabels
		// then does nothing.
		if(startingLabelIndex >= titleStrs.Length)
			startingLabelIndex = titleStrs.Length - 1;

		setLabels(startingLabelIndex);
	}

	public void prevLabel()
	{
		startingLabelIndex--;
		if(startingLabelIndex < 0)
			startingLabelIndex = 0;
		
		setLabels(startingLabelIndex);
	}

	public void setLabels(int index)
	{
		if(index < 0)
			return;

		// The two arrays are checked separately, so an index beyond subtitleStrs updates the title
		// but leaves the old subtitle.
		if(index < titleStrs.Length)
		{
			titleLabel.text = titleStrs[index];
		}

		if(index < subtitleStrs.Length)
		{
			subtitleLabel.text = subtitleStrs[index];
		}
	}

	public void refreshLabel()
	{
		setLabels(hScrollSnap.getCurrentScreenIndex());
	}
}
