/*
 * On click, when network is FACEBOOK and the panel has a character, logs and asks
 * SocialNetworkManager to post a message about that character. completionHandler logs an error
 * with Debug.LogError or else dumps the result object through Prime31's logger.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class ButtonSocialShare : MonoBehaviour {

    public CharacterInfoPanel charInfoPanel;
    public SocialNetwork network;
    public ShareEventType shareType;
    public string info;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

    public void OnClick() {

        // The null check guards the charName read and the post; without a character, nothing
        // happens.
        if (network == SocialNetwork.FACEBOOK && charInfoPanel.getGameCharacter() != null) {
            MojoHelper.Log ("Clicked Facebook button. Sending a post for 'I have unlocked " + charInfoPanel.getGameCharacter().charName + "!'");
            SocialNetworkManager.Instance.postGameCharMessage(charInfoPanel.getGameCharacter());
        }
    }

    void completionHandler (string error, object result) {
        if(error != null) {
            Debug.LogError(error);
        } else {
            Prime31.Utils.logObject(result);
        }
    }
}
