using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Facebook log in / log out, sharing a character, the store button.
public class SocialTests : GameTest {
	static readonly FacebookMeResult profile = new FacebookMeResult { id = "42", first_name = "Ann", last_name = "Tan", gender = "female" };

	// A button object wired to its script's OnClick, as the screen that holds it does.
	static Button MakeButton<T>(string name, out T script) where T : MonoBehaviour {
		GameObject o = new GameObject(name);
		script = o.AddComponent<T>();
		Button b = o.AddComponent<Button>();
		b.onClick.AddPersistentListener(script, "OnClick");
		return b;
	}

	// The player data as a restart reads it back from the prefs file.
	PlayerData Saved() {
		PlayerPrefs.FilePath = prefsFile;
		return DataManager.Load<PlayerData>("playerData");
	}

	[Fact]
	public void OptionsLoginFailsHereAndLogoutClearsTheFacebookId() {
		ButtonFacebookLoginLogout fb;
		Button button = MakeButton("FacebookButton", out fb);
		Engine.RunFrames(2);
		Assert.Equal(("Login", "Not logged in"), (fb.buttonLabel.text, fb.usernameLabel.text));

		button.onClick.Invoke();
		Engine.RunFrames(2);
		Assert.Contains(Engine.LogLines, l => l.StartsWith("Facebook loginFailedEvent("));
		Assert.False(SocialNetworkManager.Instance.isFacebookLoggedIn());
		Assert.Equal("Login", fb.buttonLabel.text);
		Assert.Equal("0", PlayerDataManager.Instance.playerData.facebookID);

		FacebookCombo.openSessionForTest(profile);
		Engine.RunFrames(2);
		Assert.Equal(("Logout", "Ann Tan"), (fb.buttonLabel.text, fb.usernameLabel.text));

		button.onClick.Invoke();
		Engine.RunFrames(2);
		PlayerData data = PlayerDataManager.Instance.playerData;
		Assert.Equal(("0", "", ""), (data.facebookID, data.facebookName, data.facebookGender));
		Assert.Equal(("Login", "Not logged in"), (fb.buttonLabel.text, fb.usernameLabel.text));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SharingLoggedOutStartsALoginAndALoggedInSharePostsTheCharacter() {
		_ = PlayerDataManager.Instance; // made at launch; it builds the game's tables
		// The card as the album and "New Discovery!" open it; its own share button.
		GameObject card = MojoHelper.Instance.createGameObjectPrefab("Prefabs/CharacterInfoModals/CI", null);
		card.GetComponent<CharacterInfoPanel>().initInfo(5);
		Button button = card.GetComponentInChildren<ButtonSocialShare>().GetComponent<Button>();
		string name = GameConfig.characterDictionary[5].charName;

		button.onClick.Invoke();
		Assert.Contains(Engine.LogLines, l => l.StartsWith("Facebook loginFailedEvent("));
		Assert.Empty(FacebookCombo.dialogsShown);

		// The failed login dropped the post: a session opened later posts nothing.
		FacebookCombo.openSessionForTest(profile);
		Assert.Empty(FacebookCombo.dialogsShown);
		PlayerData saved = Saved();
		Assert.Equal(("42", "Ann Tan", "female"), (saved.facebookID, saved.facebookName, saved.facebookGender));

		// Logged in, a share goes straight to the feed dialog.
		button.onClick.Invoke();
		var feed = Assert.Single(FacebookCombo.dialogsShown);
		Assert.Equal("feed", feed.Key);
		Assert.Equal("I have unlocked " + name + "!", feed.Value["name"]);
		Assert.EndsWith("/05.png", feed.Value["picture"]);
		Assert.EndsWith("?id=5", feed.Value["link"]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StoreButtonOpensTheGooglePlayPage() {
		ButtonOpenApp app;
		Button button = MakeButton("RateUs", out app);
		app.googlePlayUrl = "market://details?id=example";
		app.iOSUrl = "itms-apps://example";
		button.onClick.Invoke();
		Assert.Equal(new[] { "market://details?id=example" }, Engine.OpenedUrls);
	}
}
