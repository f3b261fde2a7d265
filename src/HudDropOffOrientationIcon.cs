/*
 * Points a HUD arrow toward a drop-off target and shows the whole-unit distance to it. Each Update
 * works from the target's distance. At 5 units or more, the icon is shown, the pivot turns to the
 * direction's angle, and the drop shadow follows the arrow. Nearer than that, the icon is hidden
 * and a bouncing highlight prefab is created once under the target, tinted with the color given to
 * setArrowColor. The highlight is destroyed when the target is far again, or when this object is
 * disabled or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudDropOffOrientationIcon : MonoBehaviour {
    public Transform pivot;
    public Text strLabel;
    public GameObject dropShadow;
	public Image arrow;
	public Image fgImage;

    public Transform targetDropOff;
    private CanvasGroup canvasGroup;
    private Color assignedColor;
    private GameObject hudIndicatorObj;
    private HudDropOffOrientationIconHighlight hudIndicator;
    void Start()
    {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
    }

	// Update is called once per frame
	void Update () {
	    updateIcon();
	}

    public void setArrowColor(Color col){
        arrow.color = col;
        // The color is kept so that a highlight created later gets the same tint. A highlight that
        // already exists is not recolored.
        assignedColor = col;
    }

    public void updateIcon()
    {       
        Vector3 direction = targetDropOff.position - transform.position;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        // The distance includes z, while the angle above uses only x and y.
        float magnitude = direction.magnitude;

        if(magnitude < 5f){
            canvasGroup.alpha = 0f;
            // This check keeps a single highlight alive while the target stays close, instead of
            // spawning one every frame.
            if(hudIndicatorObj == null){
                hudIndicatorObj = MojoHelper.Instance.createGameObjectPrefab("Prefabs/Game/HudDropOffOrientationIconHighlight", targetDropOff);
                hudIndicator = hudIndicatorObj.GetComponent<HudDropOffOrientationIconHighlight>();
                if(hudIndicator != null){
                    hudIndicator.arrowForeground.color = assignedColor;
                    hudIndicator.playAnimation();
                }
            }
        }else{
            canvasGroup.alpha = 1f;
            destroyHudIndicator();

            if (strLabel != null)
            {
                // The cast truncates, so 7.9 units shows as 7.
                strLabel.text = ((int)(magnitude)).ToString("D");                
                // The label and the foreground are reset to no world rotation, so they stay
                // upright while the pivot turns.
                strLabel.transform.rotation = Quaternion.identity;
            }
            
            pivot.transform.localEulerAngles = new Vector3(0, 0, angle);
            
            // The shadow sits 0.25 world units below the arrow and takes the same angle.
            dropShadow.transform.position = arrow.transform.position - new Vector3(0, 0.25f, 0);
            dropShadow.transform.localEulerAngles = new Vector3(0, 0, angle);
			if (fgImage != null) {
				fgImage.transform.rotation = Quaternion.identity;
			}
        }
    }
    
    private void destroyHudIndicator(){
        if(hudIndicator != null){
            hudIndicator.stopAnimation();
        }
        if(hudIndicatorObj != null){
            Destroy(hudIndicatorObj);
            hudIndicatorObj = null;
        }
    }
    
    void OnDisable(){
        destroyHudIndicator();
    }

	void OnDestroy(){
		destroyHudIndicator ();
	}
}
