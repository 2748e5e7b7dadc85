/*
 * Sandbox scene setup for checking config patching. The installer installs the patch system
 * bindings and binds Test, whose Initialize logs the injected PatchSystem. The MonoBehaviours
 * display patched values on a Text component on the same GameObject: the app-version-out-of-date
 * flag, the base coin per normal level, and config stream progress.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Dreamscapes.Quest;
using Fentaza.Dreamscapes;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;

namespace Sandbox.ConfigPatching
{
    public class SandboxConfigPatchingInstaller : MonoInstaller<SandboxConfigPatchingInstaller>
    {
        public override void InstallBindings()
        {
            PatchSystemInstaller.Install(Container);
            // BindInterfacesTo registers Test under IInitializable, so Zenject calls Initialize
            // after the container is built.
            Container.BindInterfacesTo<Test>().AsSingle();
        }
    }

    public class Test : IInitializable
    {
        [Inject] private PatchSystem patchSystem;
        
        public void Initialize()
        {
            Debug.Log("Test");

            Debug.Log(patchSystem);
        }
    }

    public class AppVersionPrinter : MonoBehaviour
    {
        [Inject] private BookKeepingPlayerData bookKeepingPlayerData;
        
        private Text uiText;
        
        private void Awake()
        {
            uiText = GetComponent<Text>();
        }

        void Start()
        {
            // The label is rewritten each time the reactive flag emits a value.
            bookKeepingPlayerData.isAppVersionOutOfDate.Subscribe(val =>
                                                                  {
                                                                      uiText.text = string.Format("Is App Version OOD: {0}", val);
                                                                  });
        }
    }
    
    public class PatchedBaseCoinPerNormalLevel : MonoBehaviour
    {
        [Inject] private GameEconomyConfig gameEconomyConfig;
        
        private Text text;

        /// <summary>
        /// Last value shown on screen, kept so the text is rewritten only when the config value
        /// changes.
        /// </summary>
        ObscuredInt currentValue;

        private ObscuredInt BaseCoinPerNormalLevel
        {
            get { return gameEconomyConfig.GamePlayCurrencyConstant.baseCoinPerNormalLevel; }
        }

        private void Start()
        {
            text = GetComponent<Text>();
            currentValue = BaseCoinPerNormalLevel;
            
            UpdateText();
        }

        /// <summary>
        /// Polls every frame because the patched config offers no change notification here; the
        /// text updates only when the value differs from currentValue.
        /// </summary>
        private void Update()
        {
            if (currentValue != BaseCoinPerNormalLevel)
            {
                currentValue = BaseCoinPerNormalLevel;
                UpdateText();
            }
        }

        private void UpdateText()
        {
            text.text = string.Format("Base Coin Per Normal Level: {0}", BaseCoinPerNormalLevel);
        }
    }
    
    public class ProgressText : MonoBehaviour
    {
        [Inject] private InitialLoadSignal.PatchSystemSignal.ConfigStream_Progress_Signal configStream_Progress_Signal;
        
        private Text uiText;
        
        private void Awake()
        {
            uiText = GetComponent<Text>();
        }

        /// <summary>
        /// Awake runs before OnEnable, so uiText is set before the first progress callback can
        /// arrive.
        /// </summary>
        private void OnEnable()
        {
            configStream_Progress_Signal.Listen(OnConfigProgress);
        }

        /// <summary>
        /// Unlistening here stops updates while the object is disabled and avoids double
        /// registration when it is enabled again.
        /// </summary>
        private void OnDisable()
        {
            configStream_Progress_Signal.Unlisten(OnConfigProgress);
        }

        private void OnConfigProgress(ProgressNotifier progress)
        {
            uiText.text = string.Format("{0} - {1}", progress.CurrentPercent, progress.CurrentMessage);
        }
    }
}
