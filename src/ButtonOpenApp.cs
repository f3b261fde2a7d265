using UnityEngine;

public class ButtonOpenApp : MonoBehaviour {

    public string iOSUrl;
    public string googlePlayUrl;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick() {
        #if UNITY_ANDROID
        Application.OpenURL(googlePlayUrl);
        #endif
        #if UNITY_IOS
        Application.OpenURL(iOSUrl);
        #endif
        
    }
}
