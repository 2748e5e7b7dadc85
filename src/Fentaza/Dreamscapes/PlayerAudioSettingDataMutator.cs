/*
 * Switches music and sound effects on or off by writing flags on the injected
 * PlayerAudioSettingData, which Zenject must supply first.
 */
namespace Fentaza.Dreamscapes {
	using CodeStage.AntiCheat.ObscuredTypes;
	using Zenject;

	public class PlayerAudioSettingDataMutator
    {
		[Inject]
		PlayerAudioSettingData playerAudioSettingData;

        public void SetMusicOn(bool enabled)
        {
           playerAudioSettingData.isMusicOn.Value = enabled;
        }

        public void SetSFXOn(bool enabled)
        {
            playerAudioSettingData.isSfxOn.Value = enabled;
        }
    }
}
