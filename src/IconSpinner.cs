/*
 * Spins spinIcon toward the rotation in to over duration with one DOTween rotation tween, built on
 * the first playAnimation call that finds spinIcon set (each enable calls it), paused on disable,
 * resumed on later enables and killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

public class IconSpinner : MonoBehaviour {
	public GameObject spinIcon;
	public bool isLoop;
	public float duration;
	public Vector3 to = Vector3.zero;
	private float timer;

	private Tweener tweener = null;
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable(){
		playAnimation ();
	}

	void OnDisable(){
		if (tweener != null) {
			tweener.Pause ();
		}
	}

	void OnDestroy(){
		if (tweener != null) {
			tweener.Kill ();
		}
	}

	/// <summary>
	/// Auto-kill is off so the tween survives completion and can be replayed; isLoop adds endless
	/// repeats.
	/// </summary>
	public void playAnimation(){
		if (tweener == null) {
			if (isLoop) {
				if (spinIcon != null) {
					tweener = spinIcon.transform.DOLocalRotate (to, duration, RotateMode.FastBeyond360)
							.SetLoops (-1).
							SetAutoKill (false).
							SetEase (Ease.Linear);
				}
			} else {
				if(spinIcon != null){
					tweener = spinIcon.transform.DOLocalRotate (to, duration, RotateMode.FastBeyond360)
							.SetAutoKill (false).
							SetEase (Ease.Linear);
				}
			}
		} else {
			tweener.Play ();
		}

	}
}
