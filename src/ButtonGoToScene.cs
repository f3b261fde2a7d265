/*
 * Button handler that plays its clip, calls MojoHelper's removeFtueNodes, and then navigates
 * through MenuManager, either to goToScene or back.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonGoToScene : MonoBehaviour
{

	public AudioClip clip;
	public bool goPreviousScene;
	public string goToScene;
	public bool doNotAutoGetButton = false;

	/// <summary>
	/// Passed to MenuManager.go. It stays null when doNotAutoGetButton is set.
	/// </summary>
	protected Button button;

	// Use this for initialization
	protected void Start ()
	{
		if (doNotAutoGetButton == false)
		{
			button = gameObject.GetComponent<Button>();
		}
		else
		{
			button = null;
		}
	}
	
	// Update is called once per frame
	protected void Update ()
	{
	
	}

	public virtual void OnClick()
	{
		AudioManager.playOneShot(clip);

		MojoHelper.Instance.removeFtueNodes();

		if (goPreviousScene == false)
		{
			MenuManager.Instance.go(goToScene, button);
		}
		else
		{
			MenuManager.Instance.back();
		}
	}

	public virtual void LoadScene(string scene)
	{
		AudioManager.playOneShot(clip);

		// Loads the scene directly, without MenuManager and without removing the Ftue nodes.
		Application.LoadLevel(scene);
	}
}
