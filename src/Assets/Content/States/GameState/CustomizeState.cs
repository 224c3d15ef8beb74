/*
 * Drives the character customization screen: while active it shows CustomizeUI, keeps the
 * customization visual in sync with the active set and switches between Cinemachine cameras for
 * the panel and fullscreen views. UI events lead to other states: back goes to Splash, gift goes
 * to GiftLoot, and play first asks RestartManager for a restart at the highest completed level,
 * reaching Gameplay only when that calculation reports completion. Init must be called before
 * Activate because it wires the UI events and stores the data used there.
 */
using Cinemachine;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Assets.Content.States.GameState
{
    public class CustomizeState : State
    {
        [SerializeField]
        private GameObject _cameraContainer;
        [SerializeField]
        private SelletecCustomization _selletecCustomization;

        [Header("Camera positions")]
        [SerializeField]
        private CinemachineVirtualCamera _cameraPanel;
        [SerializeField]
        private CinemachineVirtualCamera _cameraFullscreen;
        [SerializeField]
        private CinemachineVirtualCamera _cameraStart;

        private GameData _gameData;
        private CustomizeUI _customizeUI;
        private RestartManager _restartManager;
        private SelletecAnalytics _analytics;

        private SelletecRateManager _selletecRateManager;

        /// <summary>
        /// Wires CustomizeUI events once; they stay attached while the state is deactivated.
        /// </summary>
        internal void Init(GameData pGameData, RestartManager pRestartManager, SelletecAnalytics pAnalytics, SelletecRateManager pSelletecRateManager)
        {
            _gameData = pGameData;
            _restartManager = pRestartManager;
            _analytics = pAnalytics;
            _customizeUI = FindObjectOfType<CustomizeUI>();
            _customizeUI.Init(_gameData, _analytics, pSelletecRateManager);

            _customizeUI.OnBackClicked += HandleBackButtonClicked;
            _customizeUI.OnGoToFullscreen += HandleFullscreenClicked;

            _customizeUI.OnItemChanged += HandleItemChanged;
            _customizeUI.OnFullSetChanged += HandleFullSetChanged;

            _customizeUI.OnOpenGift += HandleOpenGift;

            _customizeUI.OnPlayButtonClicked += HandlePlayButtonClicked;
        }

        private void HandleOpenGift()
        {
            OnStateComplete(ApplicationState.GiftLoot);
        }

        private void HandlePlayButtonClicked()
        {
            // All playlists are stopped and the UI hidden right away, while the switch to Gameplay
            // waits for HandleRestartManagerComplete.
            MasterAudio.StopAllPlaylists();
            _customizeUI.HideAllUI();
            _restartManager.OnRestartCalculationComplete += HandleRestartManagerComplete;
            _restartManager.RequestRestart(_gameData.LevelData.GetMaxCompletedLevel());
        }

        private void HandleRestartManagerComplete()
        {
            // Detaches itself so the handler fires once per play click.
            _restartManager.OnRestartCalculationComplete -= HandleRestartManagerComplete;
            _cameraContainer.gameObject.SetActive(false);
            OnStateComplete(ApplicationState.Gameplay);
        }

        private void HandleFullscreenClicked(bool pFullscreen)
        {
            if (pFullscreen)
            {
                ShowCamera(CustomizeCamera.Full);
            }
            else
            {
                ShowCamera(CustomizeCamera.Panel);
            }
        }

        private void HandleBackButtonClicked()
        {
            _cameraContainer.gameObject.SetActive(false);
            OnStateComplete(ApplicationState.Splash);
        }

        /// <summary>
        /// Applies the active set to the visual before the camera and UI are shown, so the first
        /// frame shows the current items; multi-touch stays off while this state is active.
        /// </summary>
        public override void Activate()
        {
            _selletecCustomization.Visual.Set(_gameData.SetData.GetActiveSet());
            ShowCamera(CustomizeCamera.Panel);
            _cameraContainer.gameObject.SetActive(true);
            ShowCustomizeView();
            Input.multiTouchEnabled = false;
            base.Activate();

            MasterAudio.StartPlaylist("MusicMenu");
        }

        /// <summary>
        /// All three cameras are turned off first, then one turned on; Unlock and any other value
        /// leave all three off.
        /// </summary>
        private void ShowCamera(CustomizeCamera pCamera)
        {
            _cameraStart.gameObject.SetActive(false);
            _cameraPanel.gameObject.SetActive(false);
            _cameraFullscreen.gameObject.SetActive(false);
            switch (pCamera)
            {
                case CustomizeCamera.Start:
                    _cameraStart.gameObject.SetActive(true);
                    _cameraPanel.gameObject.SetActive(false);
                    _cameraFullscreen.gameObject.SetActive(false);
                    break;
                case CustomizeCamera.Panel:
                    _cameraPanel.gameObject.SetActive(true);
                    _cameraStart.gameObject.SetActive(false);
                    _cameraFullscreen.gameObject.SetActive(false);
                    break;
                case CustomizeCamera.Full:
                    _cameraPanel.gameObject.SetActive(false);
                    _cameraStart.gameObject.SetActive(false);
                    _cameraFullscreen.gameObject.SetActive(true);
                    break;
                case CustomizeCamera.Unlock:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Re-enables the panel camera independently of ShowCamera and shows the UI.
        /// </summary>
        private void ShowCustomizeView()
        {
            _cameraPanel.gameObject.SetActive(true);
            _customizeUI.Show();
        }

        /// <summary>
        /// Turns multi-touch back on, undoing what Activate turned off.
        /// </summary>
        public override void Deactivate()
        {
            Input.multiTouchEnabled = true;
            _customizeUI.Hide();
            _cameraContainer.gameObject.SetActive(false);
            base.Deactivate();
        }

        private void HandleItemChanged()
        {

            _selletecCustomization.Visual.Set(_gameData.SetData.GetActiveSet());
        }
        /// <summary>
        /// Like HandleItemChanged, with an extra scale-up animation for a whole-set change.
        /// </summary>
        private void HandleFullSetChanged()
        {
            _selletecCustomization.Visual.Set(_gameData.SetData.GetActiveSet());
            _selletecCustomization.ShowScaleUpAnimation();
        }

        private enum CustomizeCamera
        {
            Start, Panel, Full, Unlock
        }
    }
}
