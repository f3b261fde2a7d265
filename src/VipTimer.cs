/*
 * Each frame shows the VIP's remaining stay time to one decimal. Under 3.5 seconds it starts a
 * looping pulse and turns the background red once, and under 0.5 seconds or on game over it fades
 * out the countdown sound. The sound starts on the first Update and is faded once.
 */
using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

/*
 * VipTimer
 * 
 * This is the timer above the player which displays the Vip Passenger's wait time left.
 * 
 * 
 */
public class VipTimer : MonoBehaviour {

    public Image background;
    public TextMeshProUGUI timeLabel;
    public Passenger vip;
    public GameManager gameManager;

    private bool isImageRed;
    private bool isAudioSfxPlaying;
    private Sequence seq;
    private AudioSource sfxAudioSource;
    private bool isAudioFadeOutPlayed;

    void Start()
    {
        seq = DOTween.Sequence();
        // With -1 loops the pulse repeats forever, but it stays paused until the time runs low.
        seq.SetLoops(-1);
        seq.Append(timeLabel.transform.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.25f));
        seq.Append(timeLabel.transform.DOScale(new Vector3(1, 1, 1), 0.25f));
        seq.Pause();
    }

    void Update()
    {
        float timeLeft = vip.getVipStayTimer();
        // "F1" rounds to one decimal, so 3.46 shows as "3.5".
        timeLabel.text = vip.getVipStayTimer().ToString("F1");

        // isImageRed stops the pulse and the colour tween from being restarted every frame.
        if (!isImageRed && timeLeft < 3.5f)
        {
            seq.Play();
            background.DOColor(Color.red, 0.5f);
            isImageRed = true;
        }

        if(timeLeft < 0.5f || gameManager.isGameOver)
        {
            fadeOutAudio();
        }

        // On the first frame this starts after the fade check has already run, so that check sees
        // no audio source yet.
        if (!isAudioSfxPlaying)
        {
            sfxAudioSource = AudioManager.Instance.playDedicatedClipV2(2, AudioManager.Instance.getAudioBank().sfxVipCountdown, 1, false);
            isAudioSfxPlaying = true;
        }

    }

    public void fadeOutAudio()
    {
        if (!isAudioFadeOutPlayed)
        {
            // The flag is only set once a source exists, so earlier calls are retried on later
            // frames.
            if(sfxAudioSource != null)
            {
                sfxAudioSource.DOFade(0, 3);
                isAudioFadeOutPlayed = true;
            }
        }
    }
}
