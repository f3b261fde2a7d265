/*
 * Shows how many characters are unlocked, as a count over 50. It refreshes at Start and then about
 * every 5 seconds.
 */
using UnityEngine;
using TMPro;

public class TitleCharacterPurseLabel : MonoBehaviour {

	public TextMeshProUGUI purseLabel;

	private int cachedValue;
	private PlayerDataManager pdm;

	private float timer;
	private float refreshTime = 5;


	void Start () {
		pdm = PlayerDataManager.Instance;
		refresh();
	}

	void Update () {
	}

	void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the timer follows game
		// time and stops while timeScale is zero.
		timer += Time.deltaTime;
		if(timer >= refreshTime) {
			refresh();
			timer = 0;
		}
	}

	public void refresh()
	{
		if(pdm == null)
			return;

		if(pdm.securePlayerData == null)
			return;

		int finalValue = 0;
		for(int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++) {
			if(pdm.securePlayerData.charactersUnlocked[i] == true) {
				finalValue += 1;
			}
		}

		purseLabel.text = finalValue.ToString() + "/50";

		cachedValue = finalValue;
	}
}
