/*
 * Slides an options dialog and its dimmer between a parked local Y of 500 and view. Awake parks
 * both at Y 500. showPanel(true) registers the dialog with MenuManager, drops the dimmer to Y 0
 * and tweens the content to Y 30. showPanel(false) reverses each of those steps.
 */
using UnityEngine;
using DG.Tweening;


public class OptionsPanel : MonoBehaviour, SecondaryDialog {

	public Animator dialogDimmerAnimator;
	public GameObject contentNode;

	private Vector3 endPos;

	// Use this for initialization
	void Awake () {

		endPos = contentNode.transform.localPosition;

		dialogDimmerAnimator.gameObject.transform.localPosition = new Vector3(dialogDimmerAnimator.gameObject.transform.localPosition.x, 500, dialogDimmerAnimator.gameObject.transform.localPosition.z);
		contentNode.transform.localPosition = new Vector3(endPos.x, 500, endPos.z);

	}
	
	void Start () {
	
	}

	void Update ()
	{
	}

	void OnEnable()
	{
		endPos = contentNode.transform.localPosition;
	}

	/// <summary>
	/// The object is activated on both paths and never deactivated here, so a hidden panel stays
	/// active and is only moved to Y 500. SetUpdate(true) lets the tweens run even when
	/// Time.timeScale is zero.
	/// </summary>
	public void showPanel(bool isVisible)
	{
		this.gameObject.SetActive(true);

		if(isVisible)
		{
			MenuManager.registerSecondaryDialog(this);

			dialogDimmerAnimator.gameObject.transform.localPosition = new Vector3(dialogDimmerAnimator.gameObject.transform.localPosition.x, 0, dialogDimmerAnimator.gameObject.transform.localPosition.z);
			dialogDimmerAnimator.Play("DialogDimmerFadeIn");

			contentNode.transform.DOLocalMoveY(30, 0.7f).SetEase(Ease.OutBack).SetUpdate(true);;
		}
		else
		{
			MenuManager.unregisterSecondaryDialog(this);

			dialogDimmerAnimator.gameObject.transform.localPosition = new Vector3(dialogDimmerAnimator.gameObject.transform.localPosition.x, 500, dialogDimmerAnimator.gameObject.transform.localPosition.z);
			dialogDimmerAnimator.Play("DialogDimmerFadeOut");

			contentNode.transform.DOLocalMoveY(500, 0.7f).SetEase(Ease.InBack).SetUpdate(true);;
		}

	}

	public void closeDialog()
	{
		showPanel(false);
	}



}
