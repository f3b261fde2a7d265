/*
 * Runs the title screen. Start collects the roam-area colliders and builds a looping punch-scale
 * animation for the logo, its shadow and the tap label. It then spawns passenger characters at
 * random points in each roam area. MenuActive and MenuHide resume or pause both the characters'
 * wandering and the logo loop, so Start must have run first to build the sequence. Which
 * characters may appear is read from the player data singleton; two debug helpers log or overwrite
 * that data.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TitleCoverManager : MonoBehaviour {
    public GameObject roamAreaContainer;
    /// <summary>
    /// Replaced in Start by the BoxCollider2D components found under roamAreaContainer, so values
    /// assigned in the inspector are overwritten.
    /// </summary>
    public BoxCollider2D[] roamAreas;
    public TMPro.TextMeshProUGUI tapLabel;
    public UnityEngine.UI.Image logo;
    public UnityEngine.UI.Image logoShadow;

    private PlayerDataManager pdm;
    /// <summary>
    /// Holds only spawned objects that carry a PassengerCharacter component; MenuActive and
    /// MenuHide walk this list.
    /// </summary>
    private List<PassengerCharacter> characters;

    // Logo animation sequence.
    Sequence logoSeq;

    private void Start () {
        pdm = PlayerDataManager.Instance;

        roamAreas = roamAreaContainer.GetComponentsInChildren<BoxCollider2D>();

        // Initially create some passenger characters randomly filling the level.
        characters = new List<PassengerCharacter>();

        // Title logo animation.
        logoSeq = DOTween.Sequence();
        // One loop lasts 2.8 s: a 0.5 s wait, the logo punch from 0.5 to 0.8 s, then a 2 s wait to
        // 2.8 s. The inserted shadow punch runs at the same time as the logo (0.5 to 0.8 s), and
        // the label punch trails slightly (0.65 to 0.95 s).
        logoSeq.AppendInterval(0.5f);
        logoSeq.Append(logo.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 3, 0.2f));
        logoSeq.AppendInterval(2.0f);
        logoSeq.Insert(0.5f, logoShadow.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 3, 0.2f));
        logoSeq.Insert(0.65f, tapLabel.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.3f, 3, 0.2f));
        // A loop count of -1 repeats the sequence until MenuHide pauses it.
        logoSeq.SetLoops(-1);
        logoSeq.Play();

        // Runs after roamAreas is filled above, because spawning iterates those colliders.
        initPassengerCharacters();
    }

    /// <summary>
    /// Writes one log message per secure-data array, with a "name[i]: value" entry for each
    /// element, then a separate message with the key count.
    /// </summary>
    private void debugPrintPlayerVars() {
        string output = string.Empty;
        PlayerDataManager pdm = PlayerDataManager.Instance;
        for (int i = 0; i < pdm.securePlayerData.stageUnlocked.Length; i++) {
            output += "stageUnlocked[" + i + "]: " + pdm.securePlayerData.stageUnlocked[i] + "\n ";
        }
        Debug.Log(output);

        output = string.Empty;
        for (int i = 0; i < pdm.securePlayerData.stageScore.Length; i++) {
            output += "stageScore[" + i + "]: " + pdm.securePlayerData.stageScore[i] + "\n ";
        }
        Debug.Log(output);

        output = string.Empty;
        for (int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++) {
            output += "charactersUnlocked[" + i + "]: " + pdm.securePlayerData.charactersUnlocked[i] + "\n ";
        }
        Debug.Log(output);

        output = string.Empty;
        for (int i = 0; i < pdm.securePlayerData.triviaCompleted.Length; i++) {
            output += "triviaCompleted[" + i + "]: " + pdm.securePlayerData.triviaCompleted[i] + "\n ";
        }
        Debug.Log(output);

        output = string.Empty;
        for (int i = 0; i < pdm.securePlayerData.itemUnlockAvatar.Length; i++) {
            output += "itemUnlockAvatar[" + i + "]: " + pdm.securePlayerData.itemUnlockAvatar[i] + "\n ";
        }
        Debug.Log(output);

        output = string.Empty;
        for (int i = 0; i < pdm.securePlayerData.itemUnlockCarriage.Length; i++) {
            output += "itemUnlockCarriage[" + i + "]: " + pdm.securePlayerData.itemUnlockCarriage[i] + "\n ";
        }
        Debug.Log(output);

        output = string.Empty;
        output = "Keys Obtained: " + pdm.securePlayerData.keysObtained;
        Debug.Log(output);
    }

    /// <summary>
    /// Overwrites player data with a fixed test state. It unlocks 50 stages with score 3 and 50
    /// characters, and marks the first 45 of 50 trivia entries done. Only item 0 of 20 avatars and
    /// of 20 carriages is unlocked and equipped, keys are zero, the tutorial is marked complete and
    /// 12 chest items are unlocked; it then saves and loads the datareset scene.
    /// </summary>
    private void debugSetPlayerVars() {
        PlayerDataManager pdm = PlayerDataManager.Instance;
        pdm.securePlayerData.stageUnlocked = new CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[50];
        pdm.securePlayerData.stageScore = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[50];
        pdm.securePlayerData.charactersUnlocked = new CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[50];
        for (int i = 0; i < pdm.securePlayerData.stageUnlocked.Length; i++) {
            pdm.securePlayerData.stageUnlocked[i] = true;
        }
        for (int i = 0; i < pdm.securePlayerData.stageScore.Length; i++) {
            pdm.securePlayerData.stageScore[i] = 3;
        }
        for (int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++) {
            pdm.securePlayerData.charactersUnlocked[i] = true;
        }

        pdm.securePlayerData.triviaCompleted = new CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[50];

        for (int i = 0; i < pdm.securePlayerData.triviaCompleted.Length; i++) {
            pdm.securePlayerData.triviaCompleted[i] = default(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool);
            pdm.securePlayerData.triviaCompleted[i] = false;
        }

		pdm.securePlayerData.itemUnlockAvatar = new CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[20];

		for (int i = 0; i < pdm.securePlayerData.itemUnlockAvatar.Length; i++) {
			pdm.securePlayerData.itemUnlockAvatar[i] = default(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool);
			pdm.securePlayerData.itemUnlockAvatar[i] = false;
		}
		pdm.securePlayerData.itemUnlockAvatar [0] = true;

		pdm.securePlayerData.itemUnlockCarriage = new CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[20];

		for (int i = 0; i < pdm.securePlayerData.itemUnlockCarriage.Length; i++) {
			pdm.securePlayerData.itemUnlockCarriage[i] = default(CodeStage.AntiCheat.ObscuredTypes.ObscuredBool);
			pdm.securePlayerData.itemUnlockCarriage[i] = false;
		}
		pdm.securePlayerData.itemUnlockCarriage [0] = true;

        pdm.securePlayerData.keysObtained = 0;
        pdm.securePlayerData.stageUnlocked[0] = true;
        pdm.playerData.isFtueComplete = true;
        pdm.playerData.currentFtueStep = 1;
		pdm.securePlayerData.itemEquippedAvatar = 0;
		pdm.securePlayerData.itemEquippedCarriage = 0;

        // Twelve unlockChestItem calls, each fetching the current chest unlockable from GameConfig
        // again before unlocking.
        for(int i = 0; i < 12; i ++) {
            pdm.unlockChestItem(GameConfig.getCurrentChestUnlockable ());
        }

        // Indices 0 to 44 become true, leaving 45 to 49 false.
        for (int i = 0; i < 45; i++) {
            pdm.securePlayerData.triviaCompleted[i] = true;
        }

        // Saving happens before the scene load so the new state is written out first.
        pdm.savePlayerData();
        Application.LoadLevel("datareset");
    }
	
	// Update is called once per frame
	void Update () {
    }

    /// <summary>
    /// The null check covers a call made before Start has created the list; logoSeq is only built
    /// in Start.
    /// </summary>
    private void MenuActive () {
        // Randomly move all the passenger character.
        if (characters != null) {
            for (int i = 0; i < characters.Count; i++) {
                characters[i].randomMove();
            }
        }

        // Start logo animation.
        logoSeq.Play();
    }

    /// <summary>
    /// Pausing keeps the sequence's position, so the next MenuActive resumes it rather than
    /// restarting.
    /// </summary>
    private void MenuHide () {
        // Stop moving all the passenger character.
        if (characters != null) {
            for (int i = 0; i < characters.Count; i++) {
                characters[i].stopRandomMove();
            }
        }

        // Pause logo animation.
        logoSeq.Pause();
    }

    /// <summary>
    /// Builds a pool of allowed character IDs, then makes several random spawn attempts in each
    /// roam area, each with a one-in-three chance of success. Every spawned character is configured
    /// to wander only inside its own area and is tracked in characters.
    /// </summary>
    private void initPassengerCharacters() {
        // Create a list that will keep all the random characters for the passenger.
        List<int> allowedCharacter = new List<int>();

        // Protagonist ID will be 1000 in this list.
        for (int i = 0; i < GameConfig.TOTAL_GENERIC_PASSENGERS; i++) {
            // Generic passengers take IDs from 1000 upward, so they stay apart from
            // unlocked-character indices; with four generic passengers the list would begin 1000,
            // 1001, 1002, 1003.
            allowedCharacter.Add(1000 + i);
        }

        // Each unlocked character contributes its own array index as its ID, so the pool grows
        // with unlocks.
        for (int i = 0; i < pdm.securePlayerData.charactersUnlocked.Length; i++) {
            if (pdm.securePlayerData.charactersUnlocked[i]) {
                allowedCharacter.Add(i);
            }
        }

        // Now create characters randomly for each roam area.
        for (int i = 0; i < roamAreas.Length; i++) {
            // The integer overload excludes its upper bound, giving 3 to 11 attempts per area.
            int charCount = UnityEngine.Random.Range(3, 12);
            for (int j = 0; j < charCount; j++) {
                // Determine if we will create a character in this iteration.
                int willCreate = UnityEngine.Random.Range(0, 3);
                // Only a roll of 0 out of {0, 1, 2} spawns a character; for example, 9 attempts
                // yield about 3 characters on average, and an area can end up with none.
                if (willCreate != 0) {
                    continue;
                }

                // Determine the random prefab to load and place in the scene.
                int charPrefabIndex = UnityEngine.Random.Range(0, allowedCharacter.Count);
                // The D2 format pads to at least two digits: ID 7 becomes "07", while 1002 stays
                // "1002".
                AudioClip voClip = VOAudioBank.Instance.getAudioClip("RSR_VO_Character_" + (allowedCharacter[charPrefabIndex]).ToString("D2"));

                // Created as a child of the roam area's transform.
                GameObject passengerCharObject = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/PassengersUI/PC", roamAreas[i].transform);

                // Place the character at a random point within the roam area.
                Bounds sizeRef = roamAreas[i].bounds;
                float randomX = UnityEngine.Random.Range(sizeRef.min.x, sizeRef.max.x);
                float randomY = UnityEngine.Random.Range(sizeRef.min.y, sizeRef.max.y);
                Vector3 randomPosition = new Vector3(randomX, randomY);
                // The random world point is converted through the new object's own transform, then
                // written as its local position, with z taken from the roam area's local z.
                randomPosition = passengerCharObject.transform.InverseTransformPoint(randomPosition);
                passengerCharObject.transform.localPosition = new Vector3(randomPosition.x, randomPosition.y, roamAreas[i].transform.localPosition.z);

                PassengerCharacter psgChar = passengerCharObject.GetComponent<PassengerCharacter>();
                // Objects without the component stay in the scene but are never tracked or moved.
                if(psgChar != null) {
                    psgChar.uid = allowedCharacter[charPrefabIndex];
                    // Restricting the roam area to this single collider keeps the character
                    // wandering where it was spawned.
                    psgChar.roamArea = new Collider2D[] { roamAreas[i] };
                    psgChar.voClip = new AudioClip[] { voClip };
                    psgChar.isUI = false;
                    psgChar.speed = 1.0f;
                    psgChar.delayPerAction = 2.0f;
                    characters.Add(psgChar);
                }
            }
        }
    }
}
