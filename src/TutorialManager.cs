/*
 * Steps a tutorial through data-defined steps, each with speech pages, on-screen pointers and an
 * exit condition. Steps are looked up by stepId in a dictionary built in Start, so displayStep
 * needs Start to have run. Taps and gestures advance through the pages. On the last page, a
 * matching exit condition hides the speech panel, destroys the step's pointers, unpauses the game,
 * clears the step and starts a short input freeze. Each page change rebuilds the pointers through
 * showSpeechPanel and checkPointer. The first instance is kept in a static field, and later copies
 * destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;


[System.Serializable]
public class PointerData
{
    public GameObject speechPointer;
    public Transform pointToTarget;
    public string pointToTargetName;
    public bool isTargetUIObj;
    /// <summary>
    /// Per speech page, whether this pointer is shown; pages beyond the end of the list show it.
    /// </summary>
    public List<bool> showOnSpeechTextIndex;
}


[System.Serializable]
public class TutorialStep
{
    public string stepId;
    public string speechTitle;
    public string[] speechText;
    public PointerData[] pointerData;
    /// <summary>
    /// Decides which input ends the step once its last page is reached.
    /// </summary>
    public TutorialExitCondition exitCondition;
}



public class TutorialManager : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake and read through Instance.
    /// </summary>
    private static TutorialManager instance = null;

    //Inspector references: --------------------------
    public GameManager gameManager;
    public Camera gameCam;
    public Canvas tutorialCanvas;
    public bool freezeTime;
    public GameObject speechPanel;
    public TextMeshProUGUI speechTitle;
    public TextMeshProUGUI speechBody;
    public TutorialStep[] steps;

    //Local Vars --------------------------
    private string currentStepId = null;
    /// <summary>
    /// Page within the current step. Only the exit paths reset it to 0, so displayStep shows
    /// whatever page it holds.
    /// </summary>
    private int currentSpeechBodyArrayIndex = 0;
    private Dictionary < string , TutorialStep > stepsDict;
    /// <summary>
    /// Pointers spawned for the current page, destroyed on every page change and on exit.
    /// </summary>
    private List<GameObject> objsCreatedForStep;
    private bool isInputFreezeActivated = false;
    /// <summary>
    /// Counts down in Update; the freeze ends when it reaches zero or below.
    /// </summary>
    private float inputFreezeTimer = 0f;
    public float inputFreezeDuration = 1.0f;

    public  bool isCurrentlyDisplayingStep { get; private set;}


    public static TutorialManager Instance { 
        get
        {
            return instance;
        }
    }


    /// <summary>
    /// If an instance already exists, this object is destroyed and the static Instance keeps the
    /// existing component.
    /// </summary>
    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
    }


    private void initDict ( )
    {
        this.stepsDict = new Dictionary<string, TutorialStep> ();
        foreach ( var step in this.steps )
        {
            // Dictionary.Add throws on a repeated key, so every stepId in steps must be unique.
            this.stepsDict.Add(step.stepId, step);
        }

        this.objsCreatedForStep = new List<GameObject> ();
    }


    public bool getInputFreezeStatus()
    {
        return this.isInputFreezeActivated;
    }


    private void Start()
    {
        // Tells GameManager a tutorial is active and whether time is frozen.
        this.gameManager.setTutorialStatus ( true );
        this.gameManager.setFreezeTimeStatus ( this.freezeTime );
        this.initDict ();
        // The canvas renders through the object named "UI Camera" when one exists.
        var uiCameraGo = GameObject.Find("UI Camera");
        if (uiCameraGo != null)
        {
            this.tutorialCanvas.worldCamera = uiCameraGo.GetComponent<Camera>();
        }
    }


    void Update ()
    {
        if ( this.inputFreezeTimer > 0.0f )
        {
            // Example: with a 1.0 s duration at 60 fps, the freeze ends after about 60 frames.
            this.inputFreezeTimer -= Time.deltaTime;

            if ( this.inputFreezeTimer <= 0.0f )
            {
                this.isInputFreezeActivated = false;
            }
        }

    }


    /// <summary>
    /// Started after a step exits; callers read it through getInputFreezeStatus.
    /// </summary>
    private void activateInputFreeze()
    {
        this.isInputFreezeActivated = true;
        this.inputFreezeTimer = this.inputFreezeDuration;
    }


    public void displayStep( string stepId)
    {
        if ( !this.stepsDict.ContainsKey ( stepId ) )
        {
            MojoHelper.LogError ( "Tutorial step '" + stepId + "' not found!" );
            return;
        }

        // Unknown ids are logged and ignored without changing state.
        this.isCurrentlyDisplayingStep = true;
        this.currentStepId = stepId;
        var curStep = this.stepsDict[ stepId ];


        this.showSpeechPanel ( true, curStep.speechTitle , curStep.speechText[ this.currentSpeechBodyArrayIndex ] );
    }


    public TutorialExitCondition getCurrentExitCondition()
    {
        if ( string.IsNullOrEmpty ( this.currentStepId ) )
        {
            return TutorialExitCondition.NULL;
        }

        if ( !this.stepsDict.ContainsKey ( this.currentStepId ) )
        {
            MojoHelper.LogError ( "Tutorial step '" + this.currentStepId + "' not found!" );
            return TutorialExitCondition.NULL;
        }

        return this.stepsDict[ this.currentStepId ].exitCondition;
    }


    /// <summary>
    /// Any gesture advances to the next page, whatever its direction. On the last page, a TAP step
    /// closes on any gesture, while a swipe step closes only when dir matches. Example: three pages
    /// and GESTURE_SWIPE_UP: two gestures reach page 2, then only an up swipe exits.
    /// </summary>
    public void onGestureTriggered( PlayerDirection dir )
    {
 
        if (string.IsNullOrEmpty(this.currentStepId))
        {
            return;
        }

        if (!this.stepsDict.ContainsKey(this.currentStepId))
        {
            MojoHelper.LogError("Tutorial step '" + this.currentStepId + "' not found!");
            return;
        }

        var curStep = this.stepsDict[this.currentStepId];

        MojoHelper.Log ( "Gesture triggered: " + curStep.exitCondition + ", "  +  dir.ToString() + "!" );

        if (this.currentSpeechBodyArrayIndex < curStep.speechText.Length - 1)
        {
            this.currentSpeechBodyArrayIndex++;
            this.showSpeechPanel(true, curStep.speechTitle, curStep.speechText[this.currentSpeechBodyArrayIndex]);
        }
        else
        {
            if (curStep.exitCondition == TutorialExitCondition.TAP)
            {
                // removeAllObjsCreatedForStep must come after showSpeechPanel(false), which
                // rebuilds pointers for the current page through checkPointer; the step state is
                // cleared only afterwards.
                this.showSpeechPanel(false);
                this.removeAllObjsCreatedForStep();
                this.gameManager.pauseGame(false);

                this.currentSpeechBodyArrayIndex = 0;
                this.currentStepId = null;
                this.isCurrentlyDisplayingStep = false;
                this.activateInputFreeze();
            }

            if (curStep.exitCondition == TutorialExitCondition.GESTURE_SWIPE_UP && dir == PlayerDirection.UP)
            {
                this.showSpeechPanel(false);
                this.removeAllObjsCreatedForStep();
                this.gameManager.pauseGame(false);

                this.currentSpeechBodyArrayIndex = 0;
                this.currentStepId = null;
                this.isCurrentlyDisplayingStep = false;
                this.activateInputFreeze();
            }

            if (curStep.exitCondition == TutorialExitCondition.GESTURE_SWIPE_DOWN && dir == PlayerDirection.DOWN)
            {
                this.showSpeechPanel(false);
                this.removeAllObjsCreatedForStep();
                this.gameManager.pauseGame(false);

                this.currentSpeechBodyArrayIndex = 0;
                this.currentStepId = null;
                this.isCurrentlyDisplayingStep = false;
                this.activateInputFreeze();
            }

            if (curStep.exitCondition == TutorialExitCondition.GESTURE_SWIPE_LEFT && dir == PlayerDirection.LEFT)
            {
                this.showSpeechPanel(false);
                this.removeAllObjsCreatedForStep();
                this.gameManager.pauseGame(false);

                this.currentSpeechBodyArrayIndex = 0;
                this.currentStepId = null;
                this.isCurrentlyDisplayingStep = false;
                this.activateInputFreeze();
            }

            if (curStep.exitCondition == TutorialExitCondition.GESTURE_SWIPE_RIGHT && dir == PlayerDirection.RIGHT)
            {
                this.showSpeechPanel(false);
                this.removeAllObjsCreatedForStep();
                this.gameManager.pauseGame(false);

                this.currentSpeechBodyArrayIndex = 0;
                this.currentStepId = null;
                this.isCurrentlyDisplayingStep = false;
                this.activateInputFreeze();
            }

        }

    }


    /// <summary>
    /// Destroys the previous pointers, then spawns one for each pointerData entry enabled for
    /// speechIndex.
    /// </summary>
    private void checkPointer( int speechIndex )
    {
        if (!this.stepsDict.ContainsKey(this.currentStepId))
        {
            MojoHelper.LogError("Tutorial step '" + this.currentStepId + "' not found!");
            return;
        }

        this.removeAllObjsCreatedForStep();

        var curStep = this.stepsDict [ this.currentStepId ];

        for (int i = 0; i < curStep.pointerData.Length; i++)
        {

            bool isFocus = true;
            if ( speechIndex < curStep.pointerData[ i ].showOnSpeechTextIndex.Count)
            {
                isFocus = curStep.pointerData[i].showOnSpeechTextIndex[speechIndex];
            }

            if ( isFocus )
            {
                // Created at (100000, 100000) under the canvas; the ScreenPointer then receives
                // its target, camera and canvas rect below.
                GameObject screenPointer = MojoHelper.Instance.createGameObjectPrefab
                    (  curStep.pointerData[ i ].speechPointer
                     , this.tutorialCanvas.transform
                     , new Vector3 ( 100000.0f , 100000.0f , 0.0f ) );

                Transform pointToTarget = curStep.pointerData [ i ].pointToTarget;

                // An inspector Transform takes precedence; otherwise the target is found by name,
                // and it stays null if nothing matches.
                if ( curStep.pointerData [ i ].pointToTarget == null && !string.IsNullOrEmpty( curStep.pointerData [ i ].pointToTargetName ) )
                {
                    var go = GameObject.Find ( curStep.pointerData [ i ].pointToTargetName );
                    if ( go != null )
                    {
                        pointToTarget = go.transform;
                    }
                }

                var script = screenPointer.GetComponent<ScreenPointer>();
                script.pointToTarget = pointToTarget;
                script.isUITarget = curStep.pointerData [ i ].isTargetUIObj;
                script.worldCam = this.gameCam;
                script.canvasRect = this.tutorialCanvas.transform as RectTransform;
                this.objsCreatedForStep.Add ( screenPointer );
            }

        }

    }


    /// <summary>
    /// Logs and returns when no step is active. Each tap plays the UI button sound, even when it
    /// only turns a page.
    /// </summary>
    public void onTapTriggered()
    {
        if (string.IsNullOrEmpty (this.currentStepId))
        {
            MojoHelper.LogError("Tutorial step is NULL!");
            return;
        }


        if (!this.stepsDict.ContainsKey(this.currentStepId))
        {
            MojoHelper.LogError("Tutorial step '" + this.currentStepId + "' not found!");
            return;
        }

        // Play UI sound effect
        AudioManager.playOneShot ( AudioManager.Instance.getAudioBank().uiGenericButton );

        var curStep = this.stepsDict[this.currentStepId];
        // Example: with two speech texts, the first tap moves from page 0 to 1 and the next one
        // reaches the exit check.
        if (this.currentSpeechBodyArrayIndex < curStep.speechText.Length - 1)
        {
            this.currentSpeechBodyArrayIndex++;
            this.showSpeechPanel(true, curStep.speechTitle, curStep.speechText[this.currentSpeechBodyArrayIndex]);
        }
        else
        {
            if (curStep.exitCondition == TutorialExitCondition.TAP)
            {
                this.showSpeechPanel(false);
                this.removeAllObjsCreatedForStep();
                this.gameManager.pauseGame(false);

                this.currentSpeechBodyArrayIndex = 0;
                this.currentStepId = null;
                this.isCurrentlyDisplayingStep = false;
                this.activateInputFreeze();

            }
            // else ... do nothing and wait for the gesture
        }
    }


    public void showSpeechPanel(bool isVisible, string title = null, string message = null)
    {
        if (isVisible)
        {
            this.speechPanel.SetActive(true);
            this.speechTitle.text = title;
            this.speechBody.text = message;

        }
        else
        {
            this.speechPanel.SetActive(false);
        }

        // Runs for both visible and hidden states, so the pointers follow the current page index.
        this.checkPointer( this.currentSpeechBodyArrayIndex );
    }


    public void removeAllObjsCreatedForStep()
    {
        // Destroy takes effect at the end of the frame; the list is then cleared so it holds no
        // destroyed objects.
        for (int i=this.objsCreatedForStep.Count-1; i>=0; i--)
        {
            Destroy ( this.objsCreatedForStep[ i ] );
        }

        this.objsCreatedForStep.Clear ();
    }

}
