/*
 * Toggles Facebook login on click, calling logout when logged in and login otherwise. FixedUpdate
 * polls the login state each physics step and rewrites both labels, so they follow any change in
 * state without a callback. The labels show "Logout" with the stored Facebook name, or "Login"
 * with "Not logged in".
 */
using UnityEngine;
using TMPro;

public class ButtonFacebookLoginLogout : MonoBehaviour {

    public TextMeshProUGUI buttonLabel;
    public TextMeshProUGUI usernameLabel;

    private PlayerDataManager pdm;

	// Use this for initialization
	void Start () {
	    pdm = PlayerDataManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void FixedUpdate() {
        if (SocialNetworkManager.Instance.isFacebookLoggedIn() == true) {
            buttonLabel.text = "Logout";
            usernameLabel.text = pdm.playerData.facebookName;
        }
        else {
            buttonLabel.text = "Login";
            usernameLabel.text = "Not logged in";
        }
    }

    public void OnClick() {
        if (SocialNetworkManager.Instance.isFacebookLoggedIn() == true) {
            SocialNetworkManager.Instance.facebookLogout();
        }
        else {
            SocialNetworkManager.Instance.facebookLogin();
        }
    }
}
