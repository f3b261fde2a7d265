/*
 * Shows the player's coin count as "coins/150" on a text label. FixedUpdate polls the value and
 * rewrites the text only when the coins differ from the value last shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleStarPurseLabel : MonoBehaviour {
    public TMPro.TextMeshProUGUI purseLabel;

    private int cachedValue;
    PlayerDataManager pdm;
    
    // Use this for initialization
    void Start () {
        pdm = PlayerDataManager.Instance;
        refresh();
    }
    
    // Update is called once per frame
    void Update () {
    }

    void FixedUpdate() {
        // Mirrors refresh's null checks, so polling does nothing until player data exists.
        if (pdm != null && pdm.securePlayerData != null && cachedValue != (int)pdm.securePlayerData.coins) {
            refresh();
        }
    }

    public void refresh() {
		if (pdm == null) {
			return;
		}
		 
		if (pdm.securePlayerData == null) {
			return;
		}

        int coins = pdm.securePlayerData.coins;
        string coinsString = coins.ToString();
        // For example, 42 coins shows "42/150".
        purseLabel.text = coinsString + "/150";
        cachedValue = coins;
    }
}
