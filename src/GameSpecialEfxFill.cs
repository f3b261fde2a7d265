/*
 * Makes this UI element follow a slider's fill. Each frame its height is the target's parent
 * height times the slider value, and its width copies the target's size delta. The image starts
 * fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSpecialEfxFill : MonoBehaviour{
	public RectTransform targetFillRect;
	public Slider targetFillSlider;
	public Image efxFill;

	void Awake(){
		if( efxFill == null ){
			efxFill = gameObject.GetComponent<Image> ();
		}
	}

	// Use this for initialization
	void Start (){
		efxFill.color = new Color (1f, 1f, 1f, 0.0f);
	}
	
	// Update is called once per frame
	void Update (){
		if( gameObject.activeInHierarchy ){
			float heightOfParent = ( targetFillRect.parent as RectTransform ).rect.size.y;
			// Example: a parent 200 tall and a slider value of 0.25 give a height of 50.
			float currRatioOfParentHeight = heightOfParent * targetFillSlider.value;		
			
			(transform as RectTransform).sizeDelta = new Vector2(targetFillRect.sizeDelta.x, currRatioOfParentHeight);		
		}
	}
}
