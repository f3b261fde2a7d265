/*
 * Handles Facebook login and logout, and sharing a feed post about an unlocked game character,
 * through one persistent instance. A post requested while logged out remembers the character and
 * starts login. The session-opened callback then shows the post dialog and, on every session,
 * fetches the user's profile into the saved player data. Event handlers are attached in OnEnable
 * and detached in OnDisable, so callbacks arrive only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class SocialNetworkManager : MonoBehaviour
{
	/// <summary>
	/// Set while a post waits on login; cleared when the dialog is shown or login fails.
	/// </summary>
	private bool postGameCharMessageLoginFlowTriggered;
	private GameCharacter gameCharacter;
	const string fbAppId = "YOUR_FACEBOOK_APP_ID";

#region InitializeClass

	private static SocialNetworkManager instance = null; 

	public static SocialNetworkManager Instance
	{
		get
		{
			// Falls back to this if the start() method hasn't been called yet
			// if instance returns null, Unity is expected to return when the OnDestroy event is called
			// https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnDestroy.html
			if (instance == null) {
						GameObject go = new GameObject();
				        instance = go.AddComponent<SocialNetworkManager>();
				        go.name = "singleton_socialnetworkmanager";
				        DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	// Use this for initialization
	void Awake()
	{
       if (instance)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
	}
#endregion

	void OnEnable() {
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
	}
	
	
	void OnDisable() {
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrlEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
	}

	#region Facebook
	
	// checks for an existing session.
	public bool isFacebookLoggedIn() {
		return FacebookCombo.isSessionValid();
	}
	
	public void facebookLogin() {
		FacebookCombo.login();	
	}
	
	/// <summary>
	/// Logout also resets the Facebook id to 0 and clears the name and gender in memory. Nothing is
	/// saved here, so the reset persists only at the next savePlayerData call.
	/// </summary>
	public void facebookLogout() {
		FacebookCombo.logout();	

		PlayerDataManager.Instance.playerData.facebookID = "0";
		PlayerDataManager.Instance.playerData.facebookName = string.Empty;
		PlayerDataManager.Instance.playerData.facebookGender = string.Empty;
	}
		
	public void postGameCharMessage (GameCharacter gameChar) {
		if (isFacebookLoggedIn ()) {
			this.postGameCharViaFeedDialog(gameChar);
		} else {
			this.postGameCharMessageLoginFlowTriggered = true;
			this.gameCharacter = gameChar;
			facebookLogin ();
		}
	}

	/// <summary>
	/// Builds the feed dialog arguments from the character; the picture name uses the id
	/// zero-padded to two digits, so id 7 gives 07.png. Showing the dialog clears the pending-post
	/// flag.
	/// </summary>
	private void postGameCharViaFeedDialog (GameCharacter gameChar) {
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add ("app_id", fbAppId);
		args.Add ("link", "http://www.rickshaw-game.example/rickshawrush/people.php?id=" + gameChar.charId);
		args.Add ("name", "I have unlocked " + gameChar.charName + "!");
		args.Add ("caption", "Rickshaw Rush - A mobile game in celebration of SG50!");
		args.Add ("description", gameChar.charName + " is one of the many icons of Singapore featured in Rickshaw Rush. Check it out!");
		args.Add ("picture", "http://www.rickshaw-game.example/rickshawrush/fb_thumbs_101/" + gameChar.charId.ToString("D2") + ".png");
		FacebookCombo.showDialog ("feed", args);
		postGameCharMessageLoginFlowTriggered = false;
	}
	#endregion


	#region Facebook Delegate
	
	// called when a session is opened that allows for publishing (in addition to the normal user_friends, user_likes and email)
	private void sessionOpenedEvent()
	{
		if (postGameCharMessageLoginFlowTriggered) {
			this.postGameCharViaFeedDialog(this.gameCharacter);
		}

		// This profile request runs for every opened session. On an error or an empty result the
		// saved data stays unchanged; otherwise the id, full name and gender are stored and saved.
		Facebook.instance.getMe( ( error, result ) => {
			if (error != null) {
				return;
			}

			if (result == null) {
				return;
			}

			PlayerDataManager pdm = PlayerDataManager.Instance;
			pdm.playerData.facebookID = result.id;
			pdm.playerData.facebookName = result.first_name + " " + result.last_name;
			pdm.playerData.facebookGender = result.gender;
			pdm.savePlayerData();
		});

  	}


	private void loginFailedEvent( P31Error error )
	{
		Debug.Log( "Facebook loginFailedEvent(" + error.message + ")" );
		// The failed login ends the pending post, so a later session does not send it.
		postGameCharMessageLoginFlowTriggered = false;
	}

	private void dialogCompletedWithUrlEvent( string url )
	{
		Debug.Log( "Facebook dialogCompletedWithUrlEvent(" + url + ")" );
	}


	private void dialogFailedEvent( P31Error error )
	{
		Debug.Log( "Facebook dialogFailedEvent(" + error.message + ")" );
	}


#endregion


	#region Facebook Graph API demonstration

	/// <summary>
	/// Logs the error string, or the result object when there is no error.
	/// </summary>
	void completionHandler( string error, object result )
	{
		if( error != null )
			Debug.LogError( error );
		else
			Utils.logObject( result );
	}
	#endregion

}
