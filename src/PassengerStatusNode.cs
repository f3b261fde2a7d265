/*
 * Drives one passenger slot in the UI. setToPassenger fills the slot with a passenger's portrait,
 * frame color and mood meter, or empties it on null, and in both cases resets the tracked mood to
 * happy. updateMoodState compares each new mood value with the last one. A drop flashes the frame
 * white and the portrait red: once for moods above angry, or as an endless yoyo loop at angry or
 * below. A rise stops any flash and restores the colors, with passengerColorCode as the frame
 * color to return to.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PassengerStatusNode : MonoBehaviour {
    public Image frame;
    public Image portrait;
	public Image moodIcon;
    public Slider moodMeter;
	public Image moodFill;
    public Sprite emptyNodeFrame;
    public Sprite filledNodeFrame;
	public Sprite moodHappy;
	public Sprite moodNeutral;
	public Sprite moodAngry;
	public Sprite moodRascal;

    /// <summary>
    /// Moods are compared as plain integers, and a value smaller than this one counts as a drop.
    /// </summary>
    private int currentMoodState;
    private Color passengerColorCode;
    private Sequence frameSequence;
    /// <summary>
    /// The fill color is captured at Start, so a slot that showed a rascal can be put back to it.
    /// </summary>
    private Color moodFillColor;

	// Use this for initialization
	void Start () {
        frame.sprite = emptyNodeFrame;
		moodIcon.sprite = moodNeutral;
		moodFillColor = moodFill.color;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    void FixedUpdate(){
    }
    
    public void updateMoodState(int val){
        // Mood dropped: the flash replaces any running one. It is killed and the colors it was
        // tweening restored (Complete cannot end a looping flash) before origColor is captured.
        if(val < currentMoodState){
            if(frameSequence != null){
                frameSequence.Kill(true);
                frame.color = passengerColorCode;
                portrait.color = Color.white;
            }
            
            Color origColor = frame.color;
            // Above ANGRY the flash plays once over 1.5 seconds: 0.5 s toward white and red, then
            // 1 s back to the frame's earlier color and white.
            if(val > (int) PassengerMoodState.ANGRY){
                frameSequence = DOTween.Sequence();
                frameSequence.Insert(0f, frame.DOColor(Color.white, 0.5f));
                frameSequence.Insert(0.5f, frame.DOColor(origColor, 1f));
                frameSequence.Insert(0f, portrait.DOColor(Color.red, 0.5f));
                frameSequence.Insert(0.5f, portrait.DOColor(Color.white, 1f));
                frameSequence.Play();                
            }else{
                // At ANGRY or below the flash runs at double speed and repeats until a later mood
                // change or setToPassenger kills it.
                frameSequence = DOTween.Sequence().SetLoops(-1, LoopType.Yoyo);
                frameSequence.Insert(0f, frame.DOColor(Color.white, 0.25f));
                frameSequence.Insert(0.25f, frame.DOColor(origColor, 0.5f));
                frameSequence.Insert(0f, portrait.DOColor(Color.red, 0.25f));
                frameSequence.Insert(0.25f, portrait.DOColor(Color.white, 0.5f));
                frameSequence.Play();
            }
        }else if(val > currentMoodState){
            if(frameSequence != null){
                frameSequence.Kill(true);
                frame.color = passengerColorCode;
                portrait.color = Color.white;
            }
        }
        
        // An equal value is stored as well, and it leaves any running flash untouched.
        currentMoodState = val;
    }
    
	public void setToPassenger(Passenger passenger){
        if(frameSequence != null){
            // The flash is killed without completing, so the tweened colors may stop mid-way. Both
            // branches below set the portrait and frame colors again.
            frameSequence.Kill();
        }
            
	    if(passenger != null){
            portrait.color = Color.white;
	        portrait.sprite = passenger.portraitSprite;
            portrait.gameObject.SetActive(true);
            frame.sprite = filledNodeFrame;
            frame.color = passenger.colorCode;
            moodMeter.gameObject.SetActive(true);
            passengerColorCode = passenger.colorCode;
            // A rascal uses black for both the frame and the restore color, a red mood fill, and
            // its own icon.
            if(passenger.passengerType == PassengerType.RASCAL){
                moodFill.color = Color.red;
                moodIcon.sprite = moodRascal;
                frame.color = Color.black;
                passengerColorCode = Color.black;
            }else if(moodIcon.sprite == moodRascal){
                // A slot that showed a rascal goes back to its starting mood look.
                moodFill.color = moodFillColor;
                moodIcon.sprite = moodNeutral;
            }
	        // Each new passenger starts at happy, so the first lower mood value it reports
	        // triggers a flash.
	        currentMoodState = (int) PassengerMoodState.HAPPY;
	    }else{
            portrait.color = Color.white;
            portrait.gameObject.SetActive(false);            
            frame.sprite = emptyNodeFrame;
            frame.color = new Color(1f,1f,1f,1f);
            moodMeter.gameObject.SetActive(false);
			currentMoodState = (int) PassengerMoodState.HAPPY;
        }

        
	}
}
