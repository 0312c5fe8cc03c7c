/*
 * Runs the timed scene and menu components frame by frame and checks what they show and load.
 * Every test starts with World.New, adds components, fills their fields by name with Set or
 * directly, calls World.Play, then advances time with World.Run or single World.Frame steps. It
 * then asserts on texts, image alpha, active flags, the active scene, opened URLs and the log.
 * Counter supplies a UnityEvent whose listener counts invocations, so a test can tell how often a
 * component fired its event.
 */
using _Scripts;
using _Scripts.Controllers_Scripts;
using _Scripts.Managers_Scripts;
using _Scripts.Systems_Scripts;
using _Scripts.Values_Scripts;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EngineJobsTests
    {
        /// <summary>
        /// The count sits in a one-element array so the listener lambda and the caller share it; an
        /// int in the returned tuple would be a copy the listener never updates.
        /// </summary>
        private static (UnityEvent onEvent, int[] count) Counter()
        {
            var onEvent = new UnityEvent();
            var count = new int[1];
            onEvent.AddListener(() => count[0]++);
            return (onEvent, count);
        }

        [Fact]
        public void CountdownShowsSecondsLeftAndCompletesOnce()
        {
            World.New();
            var text = World.Add<TextMeshProUGUI>();
            var (done, count) = Counter();
            var countdown = World.Add<Countdown_System>().Set("countdownDuration", 2.3f).Set("countdownText", text).Set("onCountdownCompleted", done);
            World.Play();
            // Right after Play the 2.3 s duration shows as 3, so the text rounds the remaining
            // seconds up.
            Assert.Equal("3", text.text);

            World.Run(1);
            // One second in, 1.3 s remain; neither call may restart the running countdown, since
            // the event is expected 1.3 s later rather than 2.3 s or 5 s later.
            countdown.StartCountdown();
            countdown.StartCountdown(5);
            // 1.26 s leaves 0.04 s, so nothing has fired; the extra 0.06 s passes the 1.3 s mark
            // and fires the event once, with the text at 0.
            World.Run(1.26f);
            Assert.Equal(0, count[0]);
            World.Run(0.06f);
            Assert.Equal(1, count[0]);
            Assert.Equal("0", text.text);

            // A zero-second start after completion adds no second firing over the next 3 s.
            countdown.StartCountdown(0);
            World.Run(3);
            Assert.Equal(1, count[0]);
        }

        [Fact]
        public void DeactivateFiresAndTurnsOffAfterItsTimeThenDestroysWhenFlagged()
        {
            World.New();
            var (done, count) = Counter();
            var kept = World.Add<Deactivate_System>().Set("_time", 3.5f).Set("_event", done);
            var destroyed = World.Add<Deactivate_System>().Set("_time", 3.5f).Set("_event", new UnityEvent()).Set("_destroyObject", true);
            World.Play();

            // 3.48 s stays just under the 3.5 s limit; the next single frame reaches it, fires the
            // event and turns the object off.
            World.Run(3.48f);
            Assert.True(kept.gameObject.activeSelf);
            Assert.Equal(0, count[0]);
            World.Frame();
            Assert.Equal(1, count[0]);
            Assert.False(kept.gameObject.activeSelf);
            // These checks rely on engine objects comparing equal to null once destroyed: the kept
            // object is only inactive, while the one flagged with _destroyObject is gone.
            Assert.True(kept.gameObject != null);
            Assert.True(destroyed.gameObject == null);
        }

        [Fact]
        public void SceneLoadFadesInAndSceneLeaveFadesOutThenLoads()
        {
            World.New();
            var black = World.Add<Image>("Black");
            var onLoad = World.Add<OnSceneLoad>();
            onLoad.fadeOutBlack = black;
            World.Play();

            // After 0.3 s the alpha is between 0.3 and 0.8, at 0.64 s the image is still active,
            // and by 0.7 s it is off with alpha 0.
            World.Run(0.3f);
            Assert.InRange(black.color.a, 0.3f, 0.8f);
            World.Run(0.34f);
            Assert.True(black.gameObject.activeSelf);
            World.Run(0.06f);
            Assert.False(black.gameObject.activeSelf);
            Assert.Equal(0, black.color.a);

            var onLeave = World.Add<OnSceneLeave>();
            onLeave.fadeOutBlack = black;
            onLeave.sceneName = "Next";
            // LoadNewScene fades to black before loading: at 0.5 s the image shows but the scene
            // is unchanged, and by 0.7 s it is nearly opaque and "Next" is active.
            onLeave.LoadNewScene();
            World.Run(0.5f);
            Assert.True(black.gameObject.activeSelf);
            Assert.NotEqual("Next", SceneManager.GetActiveScene().name);
            World.Run(0.2f);
            Assert.True(black.color.a > 0.99f);
            Assert.Equal("Next", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SceneControllerFadesInThenClickFadesOutLoadsAndFadesIn()
        {
            World.New();
            var black = World.Add<Image>("Black");
            var button = World.Add<Button>();
            var controller = World.Add<Scene_Controller>().Set("loadSceneButton", button).Set("fadeInDuration", 0.5f);
            controller.SceneNameToLoad = "Module";
            controller.GetComponent<Fade_System>().Set("fadeImage", black);
            World.Play();

            World.Frame();
            Assert.True(black.gameObject.activeSelf);
            Assert.True(black.color.a > 0.9f);
            World.Run(0.6f);
            Assert.False(black.gameObject.activeSelf);

            // Half a second after the click the alpha is mid-way and nothing has loaded; "Module"
            // is active by 1.1 s, and the fade-in after it ends within another 1.1 s with no error
            // logged.
            button.onClick.Invoke();
            World.Run(0.5f);
            Assert.InRange(black.color.a, 0.4f, 0.6f);
            Assert.NotEqual("Module", SceneManager.GetActiveScene().name);
            World.Run(0.6f);
            Assert.Equal("Module", SceneManager.GetActiveScene().name);
            World.Run(1.1f);
            Assert.False(black.gameObject.activeSelf);
            Assert.DoesNotContain("Error", World.Log.ToString());
        }

        [Fact]
        public void SceneTransitionLoadsByNameAndIndexAsyncTimedAndAdditive()
        {
            World.New();
            SceneManager.BuildScenes.AddRange(new[] { "Home", "Module" });
            var system = World.Add<SceneTransition_System>();
            World.Play();
            var progress = new System.Collections.Generic.List<float>();
            var completed = new System.Collections.Generic.List<string>();
            system.OnSceneLoadingProgress += progress.Add;
            system.OnSceneTransitionCompleted += completed.Add;

            // Progress 0 is reported before the call returns; the scene becomes active after one
            // frame and the completion event, carrying the name, follows a frame later.
            system.TransitionToSceneAsync("Home").Forget();
            Assert.Equal(new[] { 0f }, progress);
            World.Frame();
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            World.Frame();
            Assert.Equal(new[] { "Home" }, completed);

            // With LoadType.Timer and a 0.5 s delay nothing loads by 0.4 s, "Module" (build index
            // 1) is active by 0.52 s, and a load by index reports completion as "Scene Index: 1".
            system.TransitionToSceneAsync(1, SceneTransition_System.LoadType.Timer, delay: 0.5f).Forget();
            World.Run(0.4f);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            World.Run(0.12f);
            Assert.Equal("Module", SceneManager.GetActiveScene().name);
            Assert.Equal("Scene Index: 1", completed[1]);

            // An additive load appends "Overlay" to the loaded scenes but leaves "Module" active.
            system.TransitionToSceneAsync("Overlay", additive: true).Forget();
            World.Run(0.06f);
            Assert.Equal("Module", SceneManager.GetActiveScene().name);
            Assert.Equal("Overlay", SceneManager.Loaded[^1].name);
            Assert.Equal("Overlay", completed[2]);
        }

        [Fact]
        public void MainMenuFadesInStartsLoadsAndOpensPagesAndQuits()
        {
            World.New();
            var black = World.Add<Image>("Black");
            var values = new MainMenu_Values
            {
                startButton = World.Add<Button>("Start"), websiteButton = World.Add<Button>("Website"),
                legalButton = World.Add<Button>("Legal"), quitButton = World.Add<Button>("Quit")
            };
            var startSound = World.Add<AudioSource>("StartSound");
            var otherSound = World.Add<AudioSource>("OtherSound");
            var menu = World.Add<MainMenu_Controller>().Set("mainMenuValues", values).Set("startButtonSound", startSound).Set("otherButtonSound", otherSound);
            menu.GetComponent<Fade_System>().Set("fadeImage", black);
            World.Play();

            // The alpha is between 0.5 and 0.9 at 0.3 s; Start is clicked mid-fade and plays its
            // sound at once.
            World.Run(0.3f);
            Assert.InRange(black.color.a, 0.5f, 0.9f);
            values.startButton.onClick.Invoke();
            Assert.True(startSound.isPlaying);
            World.Run(1.04f);
            Assert.Equal("Onboarding-Scene", SceneManager.GetActiveScene().name);
            World.Run(1.1f);
            Assert.False(black.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", World.Log.ToString());
            Assert.DoesNotContain("Error", World.Log.ToString());

            // Website and Legal each open one URL in that order, Quit requests exit, and all three
            // play the other sound, giving a play count of 3.
            values.websiteButton.onClick.Invoke();
            values.legalButton.onClick.Invoke();
            values.quitButton.onClick.Invoke();
            Assert.Equal(new[] { "https://rehab-project.example/MotorCortexRehabilitationProgram", "https://rehab-project.example/MotorCortexRehabilitationProgram/issues" }, Application.OpenedUrls);
            Assert.True(Application.QuitRequested);
            Assert.Equal(3, otherSound.PlayCount);
        }

        [Fact]
        public void HomeScreenStartFadesOverAHundredWaitsThenLoads()
        {
            World.New();
            var home = World.Add<HomeScreenControls>();
            home.startButtonSound = World.Add<AudioSource>("StartSound");
            home.otherButtonsound = World.Add<AudioSource>("OtherSound");
            home.fadeToBlack = World.Add<Image>("Black");
            home.fadeToBlack.gameObject.SetActive(false);
            home.waitTime = 0.02f;
            World.Play();

            // StartProgram plays the start sound and shows the black image at once; the alpha is
            // just under half after 1 s, and the scene loads between 1.96 s and 2.02 s.
            home.StartProgram();
            Assert.True(home.startButtonSound.isPlaying);
            Assert.True(home.fadeToBlack.gameObject.activeSelf);
            World.Run(1);
            Assert.InRange(home.fadeToBlack.color.a, 0.45f, 0.5f);
            World.Run(0.96f);
            Assert.NotEqual("Onboarding", SceneManager.GetActiveScene().name);
            World.Run(0.06f);
            Assert.Equal("Onboarding", SceneManager.GetActiveScene().name);

            home.Website();
            home.Legal();
            home.Quit();
            Assert.Equal(new[] { "http://vendor.example/", "http://vendor.example/legal" }, Application.OpenedUrls);
            Assert.True(Application.QuitRequested);
            Assert.Equal(3, home.otherButtonsound.PlayCount);
        }
    }
}
