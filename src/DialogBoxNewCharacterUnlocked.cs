/*
 * Runs the reveal of a newly discovered character in a dialog. The character's sprite starts as a
 * black silhouette while particle animators and a timed sound sequence play, and setCharacterColor
 * lightens it in steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DialogBoxNewCharacterUnlocked : DialogBox {

	public int charId;
	public Transform charNodeRoot;
	public Animator[] particleAnimator;
	public Image charImage;

	private AudioClip voClip;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setCharacter(int charId) {
		GameCharacter gc = null;
		if(GameConfig.characterDictionary.ContainsKey(charId)) {
			gc = GameConfig.characterDictionary[charId];
		}

		// For an unknown id voClip keeps its previous value, which is null on a fresh dialog.
		if(gc != null) {
			if(gc.gender == Gender.MALE) {
				voClip = AudioManager.Instance.getAudioBank().getRandomGeneralMale();
			}else {
				voClip = AudioManager.Instance.getAudioBank().getRandomGeneralFemale();
			}
		}

		charImage.sprite = SpriteCollection.Instance.getSprite(charId + "_LEFT_WALK_1");
		charImage.color = Color.black;
		animate();
	}

	public void animate() {
		// Without charImage, no particles or sounds play.
		if(charImage != null) {
			charImage.color = Color.black;
			for(int i=0; i<particleAnimator.Length; i++) {
				particleAnimator[i].Play("ParticlePlay");
			}

			StartCoroutine(playSoundEffect());
		}
	}

	private IEnumerator playSoundEffect() {
		// Sounds fall at 1 s, 1.3 s, 1.8 s and 2.4 s after animate, with the voice line last.
		yield return new WaitForSeconds(1);
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxNewDiscoveryLight);
		yield return new WaitForSeconds(0.3f);
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxNewDiscoveryLight);
		yield return new WaitForSeconds(0.5f);
		AudioManager.playOneShot(AudioManager.Instance.getAudioBank().uiUnlock);
		yield return new WaitForSeconds(0.6f);
		AudioManager.playOneShot(voClip);
	}

	public void setCharacterColor(int step) {
		// Steps 1 and 2 are dark greys and step 3 shows the sprite untinted; any other value
		// leaves the colour unchanged.
		switch(step) {
		case 1:
			charImage.color = new Color(0.15f,0.15f,0.15f,1f);
			break;
		case 2:
			charImage.color = new Color(0.25f,0.25f,0.25f,1f);
			break;
		case 3:
			charImage.color = new Color(1f,1f,1f,1f);
			break;
		}
	}
}
