/*
 * Destroys or disables obj on click; obj defaults to the button's own object in Start, so leaving
 * it unset makes the button remove itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDestroyOnClick : MonoBehaviour {

    public GameObject obj;
    public bool isDisableInstead = false;

	// Use this for initialization
	void Start () {
        if (obj == null) {
            obj = gameObject;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick() {

        if (obj != null) {
            if (isDisableInstead == false) {
                Destroy(obj);
            }
            else {
                obj.SetActive(false);
            }
        }
    }
}
