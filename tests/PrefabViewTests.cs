using UnityEngine;
using Xunit;

// A prefab view the game loads gives its caller the component it expects.
public class PrefabViewTests : GameTest {
	[Fact]
	public void AudioBankViewIsBuiltUnderTheAudioManager() {
		AudioBank bank = AudioManager.Instance.getAudioBank();
		Assert.NotNull(bank);
		Assert.Same(AudioManager.Instance.transform, bank.transform.parent);
		Assert.Same(bank, AudioManager.Instance.getAudioBank());
		// The clip arrays that callers pick from at random are not empty.
		Assert.NotNull(bank.getRandomGeneralMale());
		Assert.NotNull(bank.getRandomGeneralFemale());
		Assert.NotNull(bank.bgmMenu);
		Assert.Empty(Engine.Exceptions);
	}
}
