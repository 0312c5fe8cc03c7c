using System.Threading;
using Cysharp.Threading.Tasks;
using _Scripts.Systems_Scripts;
using _Scripts.Values_Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace _Scripts.Managers_Scripts
{
    /// <summary>
    /// Controls the main menu functionality, including button actions and fade transitions.
    /// </summary>
    [RequireComponent(typeof(Fade_System))]
    public class MainMenu_Controller : MonoBehaviour
    {
        [SerializeField]
        private MainMenu_Values mainMenuValues;

        [Header("Audio Sources")]
        [SerializeField]
        private AudioSource startButtonSound;

        [Header("Audio Sources")]
        [SerializeField]
        private AudioSource otherButtonSound;

        [Header("Fade Settings")]
        [SerializeField]
        private UnityEngine.UI.Image fadeToBlack;

        [SerializeField]
        private float fadeInDuration = 1f;

        [SerializeField]
        private float fadeOutDuration = 1f;

        private Fade_System _fadeSystem;
        /// <summary>
        /// The source is replaced, and the old one disposed, on each start click, so the field
        /// holds the one for the latest fade.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        private void Awake()
        {
            // RequireComponent ensures a Fade_System exists on this object, so GetComponent finds
            // one here.
            _fadeSystem = GetComponent<Fade_System>();
            InitializeButtons();
        }

        private void Start()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            // Fade in the screen at the start
            _fadeSystem.FadeInAsync(fadeInDuration, _cancellationTokenSource.Token).Forget();
        }

        /// <summary>
        /// Any running fade is canceled before the source is disposed, so nothing keeps waiting on
        /// it after this object is gone.
        /// </summary>
        private void OnDestroy()
        {
            // Cancel and dispose of the cancellation token source
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();
        }

        private void InitializeButtons()
        {
            // Assign button listeners
            mainMenuValues.startButton?.onClick.AddListener(OnStartButtonClicked);
            mainMenuValues.websiteButton?.onClick.AddListener(OnWebsiteButtonClicked);
            mainMenuValues.legalButton?.onClick.AddListener(OnLegalButtonClicked);
            mainMenuValues.quitButton?.onClick.AddListener(OnQuitButtonClicked);
        }

        private void OnStartButtonClicked()
        {
            PlaySound(startButtonSound);
            // The opening fade-in is canceled so it and the fade-out do not drive the same image
            // at once.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource?.Dispose();

            // Reset token source for new task
            _cancellationTokenSource = new CancellationTokenSource();

            // Perform fade-out and load the next scene
            FadeOutAndLoadScene("Onboarding-Scene", _cancellationTokenSource.Token).Forget();
        }

        private void OnWebsiteButtonClicked()
        {
            PlaySound(otherButtonSound);
            OpenURL("https://rehab-project.example/MotorCortexRehabilitationProgram");
        }

        private void OnLegalButtonClicked()
        {
            PlaySound(otherButtonSound);
            OpenURL("https://rehab-project.example/MotorCortexRehabilitationProgram/issues");
        }

        private async UniTaskVoid FadeOutAndLoadScene(string sceneName, CancellationToken token)
        {
            // Fade out to black
            await _fadeSystem.FadeOutAsync(fadeOutDuration, token);

            // Load the next scene
            await SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single).ToUniTask(cancellationToken: token);

            // Fade in the new scene
            await _fadeSystem.FadeInAsync(fadeInDuration, token);
        }

        private static void PlaySound(AudioSource audioSource)
        {
            audioSource?.Play();
        }

        private static void OpenURL(string url)
        {
            // Blank URLs are skipped, so nothing is opened for them.
            if (!string.IsNullOrWhiteSpace(url))
            {
                Application.OpenURL(url);
            }
        }

        private void OnQuitButtonClicked()
        {
            PlaySound(otherButtonSound);
            // Quit the application
            Application.Quit();
        }
    }
}
