/*
 * Writes one string and color to every label, restarts the FloatyText animation, and hands the
 * object back to GamePool on OnComplete.
 */
using UnityEngine;
using TMPro;
using System.Text.RegularExpressions;

public class FloatyText : MonoBehaviour {

    public TextMeshProUGUI[] label;

    public Animator textAnimator;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

	}

    public void setAndPlay(string str, Color color){
        for(int i =0; i < label.Length; i++){
            label[i].text = str;
            label[i].color = color;
        }

        // Layer -1 with normalized time 0 restarts the state from its start even if it is already
        // playing.
        textAnimator.Play("FloatyText", -1, 0.0f);
    }

    public void OnComplete(){
        
        MojoHelper.Instance.removeGameObjectFromPool(this.gameObject, "GamePool");
    }

    string stripMarkupTagsRegex(string source)
    {
        return Regex.Replace(source, "<.*?>", string.Empty);
    }
}
