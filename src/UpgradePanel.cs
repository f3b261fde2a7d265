/*
 * Shows and buys levels of one upgrade stat. updateUI reads the stat's level from
 * securePlayerData, derives its cost, and draws the slider, cost label and coin purse.
 * OnLevelUpClicked spends coins, raises the level, saves and redraws. Levels stop at 5.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradePanel : MonoBehaviour {
    /// <summary>
    /// Chooses which level field the panel edits; SERVICE maps to levelDecoration.
    /// </summary>
    public UpgradeStat stat;

    public Slider levelSlider;
    public Text costLabel;
    public Image starImage;
    public Button levelUpButton;
    public TitleStarPurseLabel coinPurseLabel;

    private PlayerDataManager pdm;
    /// <summary>
    /// The label's starting local position, restored after the MAX layout moves it.
    /// </summary>
    private Vector3 costLabelInitialLPos;

    /// <summary>
    /// Both stay at -1 until updateUI first runs in Start.
    /// </summary>
    private int currentLevel = -1;
    private int costToLevelUp = -1;


    private void Awake()
    {
        this.pdm = PlayerDataManager.Instance;
        this.costLabelInitialLPos = this.costLabel.gameObject.transform.localPosition;
    }


    void Start () 
    {
        this.updateUI();
    }


    void Update () 
    {
        
    }


    public void updateUI()
    {
        
        switch ( this.stat )
        {
            case UpgradeStat.COMFORT:
                this.currentLevel = this.pdm.securePlayerData.levelComfort;
                // Cost grows by 2 per level: level 0 costs 3 and level 4 costs 11.
                this.costToLevelUp = 3 + (2 * this.currentLevel); 
                break;

            case UpgradeStat.CAPACITY:
                this.currentLevel = this.pdm.securePlayerData.levelCapacity;
                this.costToLevelUp = 3 + (2 * this.currentLevel);
                break;

            case UpgradeStat.STAMINA:
                this.currentLevel = this.pdm.securePlayerData.levelStamina;
                this.costToLevelUp = 3 + (2 * this.currentLevel);
                break;

            case UpgradeStat.SERVICE:
                this.currentLevel = this.pdm.securePlayerData.levelDecoration;
                this.costToLevelUp = 3 + (2 * this.currentLevel);
                break;
        }


        this.levelSlider.value = this.currentLevel;

        // Below level 5, shows the cost with the star. At 5 or more, the label reads MAX, moves to
        // x = -53, hides the star and takes the button's disabled color.
        if ( this.currentLevel < 5 )
        {
            this.costLabel.gameObject.transform.localPosition = this.costLabelInitialLPos;
            this.costLabel.text = this.costToLevelUp.ToString ();
            this.starImage.gameObject.SetActive (true);
        }
        else //MAX Really
        {
            this.costLabel.text = "MAX";
            this.costLabel.gameObject.transform.localPosition = new Vector3 (-53f, this.costLabelInitialLPos.y, this.costLabelInitialLPos.z);
            this.starImage.gameObject.SetActive (false);
            this.levelUpButton.image.color = this.levelUpButton.colors.disabledColor; 
        }
            

        this.coinPurseLabel.refresh ();

    }



    public void OnLevelUpClicked()
    {

        // At level 5 or more, the click only plays a sound and returns.
        if ( this.currentLevel >= 5 )
        {
            AudioManager.playOneShot ( AudioManager.Instance.getAudioBank().sfxCapacityFull );
            return;
        }


        // Without enough coins nothing changes, but the data is still saved and the UI redrawn.
        // Example: 10 coins at level 2 (cost 7) leaves 3 coins and level 3.
        if (pdm.securePlayerData.coins >= costToLevelUp)
        {
            pdm.securePlayerData.coins -= this.costToLevelUp;

            switch (this.stat )
            {
                case UpgradeStat.COMFORT:
                    this.pdm.securePlayerData.levelComfort += 1;
                    break;

                case UpgradeStat.CAPACITY:
                    this.pdm.securePlayerData.levelCapacity += 1;
                    break;

                case UpgradeStat.STAMINA:
                    this.pdm.securePlayerData.levelStamina += 1;
                    break;

                case UpgradeStat.SERVICE:
                    this.pdm.securePlayerData.levelDecoration += 1;
                    break;
            }

            AudioManager.playOneShot ( AudioManager.Instance.getAudioBank().sfxPowerupPickup );

        }

        pdm.savePlayerData();
        this.updateUI();


        
    }
}
