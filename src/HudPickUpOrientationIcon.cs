/*
 * Shows a pointer at the edge of the game view toward something that is off screen. Each Update
 * builds a box from the camera's view bounds at the destination's depth. If the pick-up collider
 * overlaps the box, the icon is hidden. Otherwise a ray is cast from the destination toward the
 * origin, the icon is placed where that ray meets the box, it is turned to face along the ray, and
 * the label shows the distance between destination and origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudPickUpOrientationIcon : MonoBehaviour {
    public Transform pivot;
    public Text strLabel;
    public Image fgImage;
    public Image bgDropShadow;
    public Transform targetDestination;
    public Transform targetOrigin;
    public Collider2D pickUpCollider;

    private CanvasGroup canvasGroup;
    private Bounds camBounds;
    private CameraFollow camFollow;
    private Vector3 rayOriginVec;
    private Vector3 rayDirectionVec;
    private Ray ray;

	// Use this for initialization
	void Start () {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        camBounds = new Bounds();
        GameObject go = GameObject.FindGameObjectWithTag("PlayerCamera");
        if(go != null){
            camFollow = go.GetComponent<CameraFollow>();
        }
        ray = new Ray();
	    
	}
	
	// Update is called once per frame
	void Update () {
	    updateIcon();
	}
    
    public void updateIcon(){
        // With any reference unset, the icon keeps its last position and alpha.
        if(targetOrigin == null || targetDestination == null || pickUpCollider == null){
            return;
        }
        
        float zPos = targetDestination.position.z;
        
        // The box is flat at the destination's z, so the overlap test also needs the collider's
        // bounds to cover that depth.
        camBounds.SetMinMax(new Vector3(camFollow.gameViewBoundsMin().x, camFollow.gameViewBoundsMin().y, zPos), 
                            new Vector3(camFollow.gameViewBoundsMax().x, camFollow.gameViewBoundsMax().y, zPos));

        // The pick-up is visible in the view, so no pointer is needed.
        if(camBounds.Intersects(pickUpCollider.bounds)){
            canvasGroup.alpha = 0f;
        }else{
            canvasGroup.alpha = 1f;
            
            rayOriginVec = targetDestination.position;
            rayOriginVec.z = zPos;
            rayDirectionVec = targetOrigin.position - targetDestination.position;
            // Zeroing z keeps the ray in the box's plane.
            rayDirectionVec.z = 0f;
            ray.origin = rayOriginVec;
            ray.direction = rayDirectionVec;
            
            float ray_hit_dist = 0f;
            
            camBounds.IntersectRay(ray, out ray_hit_dist);
                       
            // The ray direction is normalized, so the hit distance is in world units along the
            // line from the destination toward the origin.
            Vector3 intersectionPoint = ray.GetPoint(ray_hit_dist);
            
            transform.position = intersectionPoint;
            
            Vector3 direction = targetDestination.position - targetOrigin.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            if (strLabel != null)
            {
                float magnitude = direction.magnitude;
                // The cast truncates the distance to whole units, so 12.6 shows as 12.
                strLabel.text = ((int)(magnitude)).ToString("D");
                strLabel.transform.rotation = Quaternion.identity;    
            }
            
            if (fgImage != null)
            {
                fgImage.transform.rotation = Quaternion.identity;
            }
            
            // Subtracting 180 reverses the direction. For example, with the origin at (0,0) and
            // the destination at (10,0), the angle is 0 and the arrow turns to -180, facing the
            // origin.
            pivot.transform.localEulerAngles = new Vector3(0, 0, angle - 180);
            bgDropShadow.transform.localEulerAngles = new Vector3(0, 0, angle - 180);
        }
    }
}
