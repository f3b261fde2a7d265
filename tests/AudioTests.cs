/*
 * Drives the audio code through its public calls and reads the results from the Unity audio
 * objects. Settings toggles built like the options screen's flip the saved BGM and SFX flags.
 * Several tests call Restart and then read PlayerDataManager's data again, so a flag is checked
 * after a reload as well as in memory. One-shot sounds are read from the AudioSource on the object
 * that holds the AudioListener. The fade test advances time with Engine.RunSeconds before it reads
 * the volume.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Music, sound effects and the sound settings.
public class AudioTests : GameTest {
	// A settings toggle as the options screen holds it: its value change calls ButtonToggleAudio.OnClick.
	static Toggle SettingsToggle(ButtonToggleAudio.AudioType type) {
		GameObject go = new GameObject("Toggle" + type);
		// The object stays inactive while its components and fields are set and is activated only
		// once the listener is wired. Any Awake or OnEnable code on the toggle or button therefore
		// already sees the audio type and the listener.
		go.SetActive(false);
		Toggle toggle = go.AddComponent<Toggle>();
		ButtonToggleAudio button = go.AddComponent<ButtonToggleAudio>();
		button.audioType = type;
		// The listener is registered by method name rather than as a delegate, matching how a
		// serialized scene wires it.
		toggle.onValueChanged.AddPersistentListener(button, "OnClick");
		go.SetActive(true);
		return toggle;
	}

	/// <summary>
	/// The music source is the AudioSource on the AudioManager's own object; the tests read its
	/// clip, volume and loop from here.
	/// </summary>
	static AudioSource Bgm() { return AudioManager.Instance.GetComponent<AudioSource>(); }

	[Fact]
	public void MusicToggleStopsAndRestartsTheMenuMusicAndIsSaved() {
		AudioManager audio = AudioManager.Instance;
		AudioClip menu = audio.getAudioBank().bgmMenu;
		audio.playBGM(menu, 0.6f, true);
		Assert.True(audio.isBGMPlaying());
		Toggle toggle = SettingsToggle(ButtonToggleAudio.AudioType.BGM);
		// isOn follows the saved settingBGM. It is on here, and after the reload with music off
		// the new toggle starts off.
		Assert.True(toggle.isOn);

		// OnPointerClick flips isOn, which fires onValueChanged and so the button's OnClick.
		// Turning music off both stops playback and clears settingBGM.
		toggle.OnPointerClick(null);
		Assert.False(audio.isBGMPlaying());
		Assert.False(PlayerDataManager.Instance.playerData.settingBGM);
		Assert.Empty(Engine.Exceptions);

		// After Restart the test reads fresh Instance values instead of the earlier audio
		// reference, so the off state must have come from the save.
		Restart();
		Assert.False(PlayerDataManager.Instance.playerData.settingBGM);
		toggle = SettingsToggle(ButtonToggleAudio.AudioType.BGM);
		Assert.False(toggle.isOn);
		toggle.OnPointerClick(null);
		// Switching music back on plays the menu clip at volume 0.6, looping, the same as this
		// test's first playBGM call.
		Assert.True(AudioManager.Instance.isBGMPlaying());
		Assert.Same(AudioManager.Instance.getAudioBank().bgmMenu, Bgm().clip);
		Assert.Equal(0.6f, Bgm().volume);
		Assert.True(Bgm().loop);
		Assert.Empty(Engine.Exceptions);
		Restart();
		Assert.True(PlayerDataManager.Instance.playerData.settingBGM);
	}

	[Fact]
	public void SfxToggleIsSavedAndMusicStaysSilentWhileOff() {
		// One click turns SFX off, so it started on.
		Toggle sfx = SettingsToggle(ButtonToggleAudio.AudioType.SFX);
		sfx.OnPointerClick(null);
		Assert.False(PlayerDataManager.Instance.playerData.settingSFX);
		Restart();
		Assert.False(PlayerDataManager.Instance.playerData.settingSFX);
		Assert.False(SettingsToggle(ButtonToggleAudio.AudioType.SFX).isOn);

		// With music off, playBGM loads the clip without playing it.
		PlayerDataManager.Instance.playerData.settingBGM = false;
		// A bare clip made here rather than one from the audio bank, so getLoadedBGMClip can be
		// checked by reference.
		AudioClip clip = new AudioClip();
		AudioManager.Instance.playBGM(clip);
		Assert.Same(clip, AudioManager.Instance.getLoadedBGMClip());
		Assert.False(AudioManager.Instance.isBGMPlaying());
	}

	[Fact]
	public void OneShotsPlayOnTheListenersSourceOnlyWithSfxOnAndAClip() {
		// No AudioSource is added here; the source that playOneShot returns is this camera's own
		// component.
		GameObject cam = new GameObject("Main Camera") { tag = "PlayerCamera" };
		cam.AddComponent<AudioListener>();
		AudioClip clip = new AudioClip();

		// A volume of 0 is played at 0.1, while the 0.7 below passes through as given. Pitch 1.2
		// is set on the source itself.
		AudioSource source = AudioManager.playOneShot(clip, 1.2f, 0f);
		Assert.Same(cam.GetComponent<AudioSource>(), source);
		Assert.Equal(new[] { clip }, source.played);
		Assert.Equal(0.1f, source.oneShotVolume);
		Assert.Equal(1.2f, source.pitch);
		AudioManager.playOneShot(clip, 1f, 0.7f);
		Assert.Equal(0.7f, source.oneShotVolume);

		// A null clip, and then SFX being off, each return null without playing. The final count
		// of 2 shows that only the two earlier calls reached the source.
		Assert.Null(AudioManager.playOneShot(null));
		PlayerDataManager.Instance.playerData.settingSFX = false;
		Assert.Null(AudioManager.playOneShot(clip));
		Assert.Equal(2, source.played.Count);
	}

	[Fact]
	public void DedicatedClipStartsAndStopsAndNeedsSfxOn() {
		AudioManager audio = AudioManager.Instance;
		AudioClip loop = audio.getAudioBank().sfxRickshawLoop;
		// The dedicated clip plays on audioSource1 at the volume given here.
		audio.playDedicatedClip(loop, 0.5f, true);
		Assert.True(audio.isDedicatedClipPlaying());
		Assert.Same(loop, audio.audioSource1.clip);
		Assert.Equal(0.5f, audio.audioSource1.volume);
		audio.stopDedicatedClip();
		Assert.False(audio.isDedicatedClipPlaying());

		// The setting is changed after the manager has started, and the call still respects it, so
		// it is read at call time.
		PlayerDataManager.Instance.playerData.settingSFX = false;
		audio.playDedicatedClip(loop);
		Assert.False(audio.isDedicatedClipPlaying());
	}

	[Fact]
	public void MusicFadesToItsTargetThenCallsBack() {
		AudioManager audio = AudioManager.Instance;
		audio.playBGM(audio.getAudioBank().bgmMenu, 0.6f);
		bool done = false;
		// The fade goes from 0.6 to 0 over 1 second. At 0.5 s a linear fade would be at 0.3, and
		// the range 0.2 to 0.4 allows for frame steps. After 1.1 s in all, the volume is exactly 0
		// and the callback has run.
		audio.fadeBGM(0f, 1f, () => done = true);
		Engine.RunSeconds(0.5f);
		Assert.InRange(Bgm().volume, 0.2f, 0.4f);
		Engine.RunSeconds(0.6f);
		Assert.Equal(0f, Bgm().volume);
		Assert.True(done);
	}

	[Fact]
	public void VoiceBankFindsCharacterClipsByName() {
		VOAudioBank bank = VOAudioBank.Instance;
		// Lookups are by clip name: the 07 name returns a clip with exactly that name, 1000
		// returns a clip, and 50 returns null. A second Instance read gives the same bank.
		Assert.Equal("RSR_VO_Character_07", bank.getAudioClip("RSR_VO_Character_07").name);
		Assert.NotNull(bank.getAudioClip("RSR_VO_Character_1000"));
		Assert.Null(bank.getAudioClip("RSR_VO_Character_50"));
		Assert.Same(bank, VOAudioBank.Instance);
	}
}
