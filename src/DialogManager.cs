/*
 * Keeps a stack of modal dialogs, each built from a prefab under a tagged anchor, behind a
 * singleton that is created on first use. The create methods load a prefab, point its DialogButton
 * callbacks at one of two close handlers, hide every dialog already on the stack, then push the
 * new dialog and its handler. Closing destroys the top dialog, reshows the new top, then pops and
 * runs the newest handler from the list that matches the button style. Single-button and
 * dual-button handlers sit in separate lists, so each close handler pops only its own list,
 * whatever order the dialogs were stacked in. Every show and close goes through
 * toggleDialogDimmer, which fades the dimmer and switches raycast blocking on the dialog root.
 */
using DG.Tweening;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Oldest dialog first, so the last entry is the visible one; entries can become null when
    /// destroyed elsewhere, and trimNullsFromDialogStack drops those.
    /// </summary>
    public List<GameObject>				dialogStack = new List<GameObject>();

    /// <summary>
    /// Filled lazily by searchForCanvasGroup the first time the dimmer is toggled; its
    /// blocksRaycasts follows the dimmer state.
    /// </summary>
    private CanvasGroup					dialogRootCanvasGroup;
    private CanvasGroup					uiRootCanvasGroup;

	/// <summary>
	/// One entry is pushed for each single-button dialog created, even when the handler is null, so
	/// pops stay in step with creations of that kind.
	/// </summary>
	private List<System.Action>			dialogBoxSingleEventList = new List<System.Action>();
	private List<System.Action<int, string>>	dialogBoxDualEventList = new List<System.Action<int, string>>();


    private static DialogManager instance = null;
    /// <summary>
    /// AddComponent runs Awake at once while instance is still null, so Awake sets instance itself
    /// before this getter assigns the same component again.
    /// </summary>
    public static DialogManager Instance
    {
        get
        {
            if( instance == null )
            {
                GameObject go = new GameObject();
                instance = go.AddComponent<DialogManager>();
                go.name = "singleton_dialogmanager";
                DontDestroyOnLoad( go );
            }
            return instance;
        }
    }


    /// <summary>
    /// A second manager destroys its own GameObject, so the first one to wake keeps the role; a
    /// scene-placed one is not marked DontDestroyOnLoad.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
    }


    // Use this for initialization
    void Start ()
    {
    }
	

    // Update is called once per frame
    void Update ()
    {
    }


    /// <summary>
    /// Takes the first CanvasGroup on or under each tagged object; a missing tag leaves that field
    /// as it was.
    /// </summary>
    void searchForCanvasGroup()
    {
        GameObject go = GameObject.FindGameObjectWithTag( "Dialog Root" );
        if (go != null)
        {
            dialogRootCanvasGroup = go.GetComponentInChildren<CanvasGroup>();
        }

        go = GameObject.FindGameObjectWithTag( "UI Root" );
        if (go != null)
        {
            uiRootCanvasGroup = go.GetComponentInChildren<CanvasGroup>();
        }
    }


	/// <summary>
	/// Returns null when no object carries the anchor tag, or when any step throws (the exception
	/// is logged).
	/// </summary>
	GameObject createSingleModal( string prefabName, string parentAnchorObjectTag, System.Action eventHandler = null )
	{
		try {
			GameObject anchor = GameObject.FindGameObjectWithTag( parentAnchorObjectTag );

			if(anchor == null) {
				return null;
			}

			// instantiate
			var go = MojoHelper.Instance.createGameObjectPrefab( "Prefabs/DialogModals/" + prefabName, anchor.transform);
			// Forces unit scale relative to the anchor.
			go.transform.localScale = Vector3.one;

			// Always setup close event on button 0.
			DialogButton button = go.GetComponentInChildren<DialogButton>();
			if( button != null )
			{
				button.buttonIndex = 0;
				button.callback = onSingleButtonDialogClose;
			}

			// Hiding comes before the push, so the new dialog, not yet on the stack, stays active;
			// this also fades the dimmer, which the show methods turn back on afterwards.
			hideAllDialogs();

			//	Add custom event to stack
			dialogBoxSingleEventList.Add( eventHandler );

			// push to stack
			dialogStack.Add( go );

			return go;
		} catch (System.Exception e) {
			MojoHelper.LogError ("SingleModalException: " + e.ToString ());
			return null;
		}
	}


	/// <summary>
	/// Button 0 gets buttonLabel1, every later button gets buttonLabel2, and each index is the
	/// button's position; three buttons give labels 1, 2, 2 with indices 0, 1, 2.
	/// </summary>
	GameObject createDualModal( string prefabName, string title, string body, string buttonLabel1, string buttonLabel2, System.Action<int, string> eventHandler, string parentAnchorObjectTag = "Dialog Root" )
	{
		try {
			GameObject anchor = GameObject.FindGameObjectWithTag( parentAnchorObjectTag );

			if(anchor == null) {
				return null;
			}

			// instantiate
			var go			= MojoHelper.Instance.createGameObjectPrefab( "Prefabs/DialogModals/" + prefabName, anchor.transform);
			go.transform.localScale = Vector3.one;

			// Update button data
			DialogButton[] buttons = go.GetComponentsInChildren<DialogButton>();			
			try {
				for( int i = 0; i < buttons.Length; i++ )
				{
					if( i == 0 )
					{
						buttons[i].buttonText = buttonLabel1;
					}
					else
					{
						buttons[i].buttonText = buttonLabel2;
					}

					buttons[i].buttonIndex = i;
					buttons[i].callback = onDualButtonDialogClose;
				}
			} catch (System.NullReferenceException) {
				MojoHelper.LogError ("9001: An error occur in initializing buttons for the dialog box.");
			}

			// push to stack
			hideAllDialogs();
			// The handler is pushed even when null, keeping one entry for each dual dialog.
			dialogBoxDualEventList.Add( eventHandler );
			dialogStack.Add( go );

			return go;
		} catch (System.Exception e) {
			MojoHelper.LogError ("DualModalException: " + e.ToString ());
			return null;
		}
	}


    public void showMessage( string title, string body )
    {
        showMessage( title, body, "Dialog Root" );
    }


	public void showMessage( string title, string body, System.Action eventHandler )
	{
		showMessage( title, body, "Dialog Root", eventHandler );
	}


	/// <summary>
	/// The dimmer is turned on after creation because hideAllDialogs may have just faded it out.
	/// </summary>
	public void showMessage( string title, string body, string parentAnchorObjectTag, System.Action eventHandler = null )
    {
		GameObject go = createSingleModal( "DialogModal_Single", parentAnchorObjectTag, eventHandler );
        if (go != null)
        {
            DialogBox box = go.GetComponentInChildren<DialogBox>();
            box.updateInfo( title, body );

            toggleDialogDimmer( true );
        }
    }


    public void showMessageDualButtons( string title, string body, string buttonLabel1, string buttonLabel2, System.Action<int, string> eventHandler )
    {
        showMessageDualButtons( title, body, buttonLabel1, buttonLabel2, "Dialog Root", eventHandler );
    }


    /// <summary>
    /// Same flow as the single-button version, with the dual prefab; the handler later receives the
    /// pressed button's index and label.
    /// </summary>
    public void showMessageDualButtons( string title, string body, string buttonLabel1, string buttonLabel2, string parentAnchorObjectTag, System.Action<int, string> eventHandler )
    {
		GameObject go = createDualModal( "DialogModal_Dual", title, body, buttonLabel1, buttonLabel2, eventHandler, parentAnchorObjectTag );
        if (go != null)
        {
            DialogBox box = go.GetComponentInChildren<DialogBox>();
            box.updateInfo( title, body );

            toggleDialogDimmer( true );
        }
    }


    public void showMessageDualButtonsCharacterUnlocked( string title, string body, int characterId, string buttonLabel1, string buttonLabel2, System.Action<int, string> eventHandler )
    {
        showMessageDualButtonsCharacterUnlocked( title, body, characterId, buttonLabel1, buttonLabel2, "Dialog Root", eventHandler );
    }


    /// <summary>
    /// Uses the character prefab and also passes characterId to its DialogBoxNewCharacterUnlocked
    /// component.
    /// </summary>
    public void showMessageDualButtonsCharacterUnlocked( string title, string body, int characterId, string buttonLabel1, string buttonLabel2, string parentAnchorObjectTag, System.Action<int, string> eventHandler )
    {
		GameObject go = createDualModal( "DialogModal_NewCharacter", title, body, buttonLabel1, buttonLabel2, eventHandler, parentAnchorObjectTag );
		if (go != null)
		{
			DialogBoxNewCharacterUnlocked box = go.GetComponentInChildren<DialogBoxNewCharacterUnlocked>();
			box.updateInfo( title, body );
			box.setCharacter( characterId );

			toggleDialogDimmer( true );
		}
    }


	public void showMessageItemUnlocked( string title, string body, ChestUnlockable.ItemType itemType, int itemId, string buttonLabel1, string buttonLabel2, System.Action<int, string> eventHandler )
    {
		showMessageItemUnlocked( title, body, itemType, itemId, buttonLabel1, buttonLabel2, "Dialog Root", eventHandler );
    }


	/// <summary>
	/// Uses the item prefab, sets its image from itemType and itemId, then starts the bounce
	/// animation.
	/// </summary>
	public void showMessageItemUnlocked( string title, string body, ChestUnlockable.ItemType itemType, int itemId, string buttonLabel1, string buttonLabel2, string parentAnchorObjectTag, System.Action<int, string> eventHandler )
    {
		GameObject go = createDualModal( "DialogModal_NewItem", title, body, buttonLabel1, buttonLabel2, eventHandler, parentAnchorObjectTag );
		if (go != null)
		{
			DialogBoxNewItemUnlocked box = go.GetComponentInChildren<DialogBoxNewItemUnlocked>();
			box.updateInfo( title, body );
			box.initItemImage(itemType, itemId);

			toggleDialogDimmer( true );

			StartCoroutine( animateBounce( ( RectTransform )go.transform ) ); //animate the modal bounce.
		}
    }


	/// <summary>
	/// Starts at quarter scale and waits one frame, then grows to 1.1 between 0.01s and 0.11s,
	/// holds, and settles to 1.0 between 0.26s and 0.36s.
	/// </summary>
	public IEnumerator animateBounce( RectTransform modalRectTransform ) {
		modalRectTransform.localScale = new Vector3( 0.25f, 0.25f, 0.25f );

		yield return null;
		Sequence sequence = DOTween.Sequence();
		sequence.Insert( 0.01f, modalRectTransform.DOScale( new Vector3( 1.1f, 1.1f, 1.1f ), 0.1f ).SetEase( Ease.OutCirc ) );
		sequence.Insert( 0.26f, modalRectTransform.DOScale( new Vector3( 1.0f, 1.0f, 1.0f ), 0.1f ).SetEase( Ease.InOutExpo ) );
	}


    /// <summary>
    /// Pops the top dialog, whichever dialog the pressed button belongs to, then pops the newest
    /// single handler; the handler runs last, so a dialog it opens stacks above the one just
    /// reshown.
    /// </summary>
    void onSingleButtonDialogClose( int buttonIndex, string buttonText )
    {
        if( dialogStack.Count > 0 )
        {
            // DestroyImmediate removes the object now, before showRemainingDialogs reactivates the
            // new top.
            GameObject.DestroyImmediate( dialogStack[dialogStack.Count-1] );
            dialogStack.RemoveAt( dialogStack.Count - 1 );

            // Fades out and then lets showRemainingDialogs fade back in, so the dimmer ends up on
            // only if a non-null dialog is left.
            toggleDialogDimmer( false );
            showRemainingDialogs();
        }

		//	Callback if any
		if( dialogBoxSingleEventList.Count > 0 )
		{
			System.Action evt			= dialogBoxSingleEventList[ dialogBoxSingleEventList.Count - 1 ];

			//	Removed used event
			dialogBoxSingleEventList.RemoveAt( dialogBoxSingleEventList.Count - 1 );

			//	Execute the callback
			if( evt != null ) {
				evt();
			}
		}
    }


    /// <summary>
    /// Same as the single close, but passes the press on; the second button of a dual dialog gives
    /// the handler (1, buttonLabel2).
    /// </summary>
    void onDualButtonDialogClose( int buttonIndex, string buttonText )
    {
        if( dialogStack.Count > 0 )
        {
            GameObject.DestroyImmediate( dialogStack[dialogStack.Count-1] );
            dialogStack.RemoveAt( dialogStack.Count - 1 );

            toggleDialogDimmer( false );
            showRemainingDialogs();
        }

		//	Callback if any
		if( dialogBoxDualEventList.Count > 0 )
		{
			System.Action<int, string> evt			= dialogBoxDualEventList[ dialogBoxDualEventList.Count - 1 ];

			//	Removed used event
			dialogBoxDualEventList.RemoveAt( dialogBoxDualEventList.Count - 1 );

			//	Execute the callback
			if( evt != null ) {
				evt( buttonIndex, buttonText );
			}
		}
    }


    /// <summary>
    /// Resets the opposite trigger so a pending one cannot fire after this one; with no
    /// "DialogDimmer" object or no Animator, raycast blocking is left unchanged too.
    /// </summary>
    public void toggleDialogDimmer( bool isVisible )
    {
        GameObject go = GameObject.FindGameObjectWithTag( "DialogDimmer" );
        if (go != null)
        {
            Animator anim = go.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                if (isVisible)
                {
                    anim.ResetTrigger( "FadeOut" );
                    anim.SetTrigger( "FadeIn" );
                    if (dialogRootCanvasGroup == null)
                    {
                        searchForCanvasGroup();
                    }
                    if (dialogRootCanvasGroup != null)
                    {
                        dialogRootCanvasGroup.blocksRaycasts = true;
                    }
                }
                else
                {
                    anim.ResetTrigger( "FadeIn" );
                    anim.SetTrigger( "FadeOut" );
                    if (dialogRootCanvasGroup == null)
                    {
                        searchForCanvasGroup();
                    }
                    if (dialogRootCanvasGroup != null)
                    {
                        dialogRootCanvasGroup.blocksRaycasts = false;
                    }
                }
            }
        }
    }


	public int getDialogCount() {
		return dialogStack.Count;
	}


    /// <summary>
    /// Deactivates every non-null dialog and fades the dimmer once per hidden dialog; an exception
    /// on one entry is logged and the loop goes on.
    /// </summary>
    public void hideAllDialogs()
    {
        if( dialogStack.Count > 0 )
        {
            foreach (GameObject go in dialogStack)
            {
                try
                {
                    if (go != null)
                    {
                        go.SetActive( false );
                        toggleDialogDimmer( false );
                    }
                }
                catch (System.Exception)
                {
                    Debug.Log( "Dialog Stack (Error 9002)" );
                }
            }
        }
    }


    /// <summary>
    /// Reactivates only the top entry; if it is null, nothing is shown even when lower entries
    /// exist.
    /// </summary>
    public void showRemainingDialogs()
    {
        if (dialogStack.Count > 0 && dialogStack[dialogStack.Count - 1] != null) 
        {
            dialogStack[dialogStack.Count - 1].SetActive( true );
            toggleDialogDimmer( true );
        }
    }


	public void trimNullsFromDialogStack() {
		// Walks backward so RemoveAt does not shift entries that are still to be checked; Unity's
		// null check also matches destroyed objects.
		for( int i = dialogStack.Count-1; i >= 0; i-- ) {
			GameObject go			= dialogStack[ i ];
			if ( go == null ) {
				MojoHelper.Log ("   >> DialogManager.trimNullsFromDialogStack(). Trimmed reference to empty dialog at index " + i);
				dialogStack.RemoveAt( i );
			}
		}
	}


	/// <summary>
	/// Invokes the callback of each index-0 button on the top dialog, which is normally a close
	/// handler that does the popping; returns false when none fired.
	/// </summary>
	public bool closeTopMostDialog() {
		bool success			= false;

		if( getDialogCount() > 0 ) {
			GameObject go		= dialogStack[ dialogStack.Count - 1 ];


			if ( go != null )
			{
				DialogButton[] buttons		= go.GetComponentsInChildren<DialogButton>();
				if( buttons != null ) {
					for( int i = 0; i < buttons.Length; i++)
					{
						if ( buttons [i] != null ) {
							if (buttons [i].buttonIndex == 0 && buttons [i].callback != null) {	// Close button is always set as index 0.
								buttons [i].callback.Invoke (buttons [i].buttonIndex, buttons [i].buttonText);
								success = true;
							}
						}
					}
				}
			}

			if ( success == false ) {
				MojoHelper.Log ("   >> DialogManager.closeTopMostDialog(). Found & removed reference to empty dialog forcefully.");
				// The forced pop skips destroy, dimmer and handler lists, so any handler for that
				// dialog stays queued.
				dialogStack.RemoveAt( dialogStack.Count - 1 );
			}
		}

		return success;
	}


}
