using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameManager's intro, progress bar and passenger appearance effects.
/// </summary>
public partial class GameManager {

	//the intro frame shows the stage and its main objective, then opens while the camera zooms out
	//from the player and the HUD fades in
	private void startGameIntro() {
		Transform camTransform = mainCamFollow.cam.transform;
		camTransform.position = new Vector3(player.transform.position.x, player.transform.position.y, camTransform.position.z);
		introFrame.animateExit();

		// The frame's panels start sliding out after 2 seconds and take 1 second.
		Sequence introSeq = DOTween.Sequence();
		introSeq.Insert(2f, DOTween.To(() => mainCamFollow.cam.orthographicSize, x => mainCamFollow.cam.orthographicSize = x, 9f, 1f).SetEase(Ease.InOutCubic));
		introSeq.Insert(2f, introFrameCanvasGroup.DOFade(0f, 1f));
		introSeq.Insert(2f, uiCanvasGroup.DOFade(1f, 1f));
		introSeq.AppendCallback(onStartGameIntroComplete);
	}

	//one icon per fetchable passenger, coloured by the mood of each passenger expended so far;
	//stars mark objective 1 and the secret (last) passenger and burst when those are achieved
	private void updateProgressBar() {
		if(gameProgressIcon == null) {
			createProgressBar();
		}

		for(int a = gameProgressIconSeq.Count; a < passengerHappinessValue.Count && a < gameProgressIcon.Count; a++) {
			gameProgressIcon[a].color = getProgressIconColor(passengerHappinessValue[a]);
			Sequence seq = DOTween.Sequence();
			seq.Append(gameProgressIcon[a].transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.15f));
			seq.Append(gameProgressIcon[a].transform.DOScale(Vector3.one, 0.15f));
			gameProgressIconSeq.Add(seq);
		}
		gameProgressLabel.text = totalPassengersExpended + "/" + totalFetchablePassengers;

		if(!progressStar1AnimDone && isCompleteObjective1()) {
			progressStar1AnimDone = true;
			animateProgressStar(progressStar1);
		}
		if(!progressStar2AnimDone && getVipFerried()) {
			progressStar2AnimDone = true;
			animateProgressStar(progressStar2);
		}
	}

	//each icon sits in a frame in a slot of its own (the cross icon flies via the container, the
	//icon's third parent)
	private void createProgressBar() {
		foreach(Transform slot in gameProgressIconContainer) {
			Destroy(slot.gameObject);
		}
		if(progressBarCrossIcon != null) {
			foreach(KeyValuePair<int, Image> pair in progressBarCrossIcon) {
				Destroy(pair.Value.gameObject);
			}
		}
		progressBarCrossIcon = new Dictionary<int, Image>();
		gameProgressIcon = new List<Image>();
		gameProgressIconSeq = new List<Sequence>();

		progressStar1PosIndex = Mathf.Clamp(objective1, 1, totalFetchablePassengers) - 1;
		progressStar2PosIndex = totalFetchablePassengers - 1;

		float barWidth = gameProgressIconContainer.rect.width;
		float slotWidth = barWidth / totalFetchablePassengers;
		for(int a = 0; a < totalFetchablePassengers; a++) {
			RectTransform slot = new GameObject("ProgressSlot_" + a).AddComponent<RectTransform>();
			slot.SetParent(gameProgressIconContainer, false);
			slot.anchoredPosition = new Vector2((a + 0.5f) * slotWidth - barWidth / 2f, 0f);

			Image frame = createProgressImage("Frame", slot, new Color(0f, 0f, 0f, 0.5f), slotWidth);
			gameProgressIcon.Add(createProgressImage("Icon", frame.transform, new Color(1f, 1f, 1f, 0.25f), slotWidth * 0.7f));

			if(a == progressStar1PosIndex) {
				progressStar1 = createProgressImage("Star1", slot, new Color(1f, 1f, 1f, 0.35f), slotWidth);
				progressStar1.rectTransform.anchoredPosition = new Vector2(0f, slotWidth);
			}
			if(a == progressStar2PosIndex) {
				progressStar2 = createProgressImage("Star2", slot, new Color(1f, 1f, 1f, 0.35f), slotWidth);
				progressStar2.rectTransform.anchoredPosition = new Vector2(0f, slotWidth);
			}
		}
	}

	private Image createProgressImage(string name, Transform parent, Color color, float size) {
		GameObject imgObj = new GameObject(name);
		RectTransform rect = imgObj.AddComponent<RectTransform>();
		rect.SetParent(parent, false);
		rect.sizeDelta = new Vector2(size, size);
		imgObj.AddComponent<CanvasRenderer>();
		Image img = imgObj.AddComponent<Image>();
		img.color = color;
		return img;
	}

	//satisfaction levels as passed to onPassengerDisembarked: 0 abandoned, 1 angry, 2 neutral, 3 happy
	private Color getProgressIconColor(int satisfactionLevel) {
		switch(satisfactionLevel) {
			case 3: return moodColorHappy;
			case 2: return moodColorNeutral;
			case 1: return moodColorAngry;
		}
		return Color.black;
	}

	private void animateProgressStar(Image star) {
		AudioManager.playOneShot(audioBank.sfxObjectiveProgressStarAchievedPart1);
		star.color = Color.yellow;
		star.transform.DOPunchScale(new Vector3(1f, 1f, 0f), 0.5f, 3, 0.5f).OnComplete(() => onProgressStarExplode(star.transform));
	}

	//a new passenger pops up at its pickup point and cannot be picked up until fully shown
	private void doPassengerAppearanceEffect(Passenger p, bool playSfx) {
		p.isFrozen = true;
		if(playSfx) {
			AudioManager.playOneShot(audioBank.sfxPassengerAppear);
		}

		Vector3 scale = p.transform.localScale;
		p.transform.localScale = Vector3.zero;
		p.transform.DOScale(scale, 0.5f).SetEase(Ease.OutBack).OnComplete(() => onPassengerAppearanceEffectComplete(p));
	}
}
