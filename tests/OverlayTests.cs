/*
 * Drives the menu overlays, hand-visibility buttons, detection cleanup and a static image source
 * through the World harness and checks their results. Most tests call World.New, build and wire
 * objects, call World.Play, then advance time with World.Frame or World.Run. They assert on alpha,
 * active state, scene names, font styles or drawn sizes. Video, Alpha and Drawn build a preview
 * player with a RawImage and read back its alpha, or the point radius and line width of one hand
 * slot. The StaticImageSource test uses no World and steps its enumerators by hand.
 */
using System;
using System.Collections.Generic;
using _Scripts;
using _Scripts.Controllers_Scripts;
using _Scripts.Values_Scripts;
using Mediapipe.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
    public class OverlayTests
    {
        /// <summary>A preview video: a player with its raw image, transparent.</summary>
        private static VideoPlayer Video(string name, float alpha = 0f)
        {
            var player = World.Add<VideoPlayer>(name);
            player.gameObject.AddComponent<RawImage>().color = new Color(1, 1, 1, alpha);
            return player;
        }

        private static float Alpha(VideoPlayer player) => player.GetComponent<RawImage>().color.a;

        /// <summary>
        /// Returns the point radius of a hand slot's first child and the line width of its second
        /// child. In these tests (15, 1) means the hand is drawn and (0, 0) means it is hidden.
        /// </summary>
        private static (float radius, float width) Drawn(MultiHandLandmarkListAnnotation hands, int slot) =>
            (hands.transform.GetChild(slot).GetChild(0).GetComponent<PointListAnnotation>().radius,
             hands.transform.GetChild(slot).GetChild(1).GetComponent<ConnectionListAnnotation>().lineWidth);

        [Fact]
        public void ModuleTileFadesItsPreviewAndFadesToBlackBeforeLoading()
        {
            World.New();
            var own = Video("OwnPreview", 0.3f);
            var other = Video("OtherPreview", 0.5f);
            var data = World.Add<ModuleData>("EventSystem");
            // Both previews are listed in ModuleData, and the hover below must turn off and zero
            // the other preview too, not only the tile's own.
            data.allVideoPlayerBackgrounds = new[] { own, other };
            data.fadeToBlack = World.Add<Image>("FadeToBlack");
            data.fadeToBlack.gameObject.SetActive(false);
            data.buttonClickSound = World.Add<AudioSource>("Click");
            var tile = World.Add<ModuleOverviewBehavior>("Tile");
            tile.eventSystem = data.gameObject;
            tile.thisModulesVideoBackground = own;
            tile.openThisSceneOnClick = "Module";
            World.Play();
            World.Frame();

            // Entering resets at once: both previews go inactive with alpha 0, even though they
            // started at 0.3 and 0.5.
            tile.OnPointerEnter(new PointerEventData());
            Assert.False(own.gameObject.activeSelf || other.gameObject.activeSelf);
            Assert.Equal((0f, 0f), (Alpha(own), Alpha(other)));
            // The tile's own preview reappears and fades in, reaching 0.4 to 0.5 after 0.3 s and
            // above 0.99 after 0.68 s, while the other preview stays off.
            World.Run(0.3f);
            Assert.True(own.gameObject.activeSelf);
            Assert.InRange(Alpha(own), 0.4f, 0.5f);
            World.Run(0.38f);
            Assert.True(Alpha(own) > 0.99f);
            Assert.False(other.gameObject.activeSelf);

            // Leaving fades the preview back out from full: 0.5 to 0.6 after 0.3 s and below 0.01
            // after 0.7 s.
            tile.OnPointerExit(new PointerEventData());
            World.Run(0.3f);
            Assert.InRange(Alpha(own), 0.5f, 0.6f);
            World.Run(0.4f);
            Assert.True(Alpha(own) < 0.01f);

            // A click plays the sound once and starts a fade to black. At 0.9 s the overlay is
            // active near 0.9 alpha and no scene has loaded yet; by 1.02 s the tile's scene is
            // active.
            tile.OnPointerClick(new PointerEventData());
            Assert.Equal(1, data.buttonClickSound.PlayCount);
            World.Run(0.9f);
            Assert.True(data.fadeToBlack.gameObject.activeSelf);
            Assert.InRange(data.fadeToBlack.color.a, 0.89f, 0.91f);
            Assert.Null(SceneManager.GetActiveScene().name);
            World.Run(0.12f);
            Assert.Equal("Module", SceneManager.GetActiveScene().name);

            // MainMenu counts as a second click and makes Home the active scene within 0.04 s.
            tile.MainMenu();
            Assert.Equal(2, data.buttonClickSound.PlayCount);
            World.Run(0.04f);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void OverviewTilesFadeOnlyTheHoveredPreviewAndLoadTheirLevels()
        {
            World.New();
            var first = Video("ModuleOneVideo");
            var second = Video("ModuleTwoVideo");
            var one = World.Add<ModuleOneOverview>("Module1");
            var two = World.Add<ModuleTwoOverview>("Module2");
            var three = World.Add<ModuleThreeOverview>("Module3");
            (one.moduleOneVideoBackground, one.moduleTwoVideoBackground) = (first, second);
            (two.moduleOneVideoBackground, two.moduleTwoVideoBackground) = (first, second);
            (three.moduleOneVideoBackground, three.moduleTwoVideoBackground) = (first, second);
            World.Play();
            World.Frame();

            // Hovering tile two fades the second preview to 0.2–0.3 in 0.5 s. Hovering tile one
            // then zeroes that preview immediately, and it stays at 0 while the first preview
            // rises.
            two.OnPointerEnter(new PointerEventData());
            World.Run(0.5f);
            Assert.InRange(Alpha(second), 0.2f, 0.3f);
            one.OnPointerEnter(new PointerEventData());
            Assert.Equal(0f, Alpha(second));
            World.Run(0.5f);
            Assert.Equal(0f, Alpha(second));
            Assert.InRange(Alpha(first), 0.2f, 0.3f);
            // The first preview reaches full alpha 2.1 s after its hover. Fading out takes about
            // as long: 0.45 to 0.55 after 1 s and below 0.01 after 2.1 s.
            World.Run(1.6f);
            Assert.InRange(Alpha(first), 0.99f, 1.01f);

            one.OnPointerExit(new PointerEventData());
            World.Run(1f);
            Assert.InRange(Alpha(first), 0.45f, 0.55f);
            World.Run(1.1f);
            Assert.True(Alpha(first) < 0.01f);

            one.OnPointerEnter(new PointerEventData());
            World.Run(0.5f);
            // Tile three drives the second preview, as tile two does, and its hover zeroes the
            // half-faded first preview at once.
            three.OnPointerEnter(new PointerEventData());
            Assert.Equal(0f, Alpha(first));
            World.Run(0.5f);
            Assert.Equal(0f, Alpha(first));
            Assert.InRange(Alpha(second), 0.2f, 0.3f);
            // Leaving tile three fades out from about 0.25, so 0.1 s later alpha is between 0.15
            // and 0.25 instead of dropping to 0.
            three.OnPointerExit(new PointerEventData());
            World.Run(0.1f);
            Assert.InRange(Alpha(second), 0.15f, 0.25f);

            // SceneManager.Loaded records the loads in click order; tiles two and three load the
            // same level.
            one.OnPointerClick(new PointerEventData());
            two.OnPointerClick(new PointerEventData());
            three.OnPointerClick(new PointerEventData());
            Assert.Equal(new[] { "GestureTrainingModuleLevelOne", "GripTrainingModuleLevelOne", "GripTrainingModuleLevelOne" },
                SceneManager.Loaded.ConvertAll(s => s.name));
        }

        [Fact]
        public void IntroVideosTurnOnAfterOneSecondAndPlayOnlyWhileVisible()
        {
            World.New();
            // Alphas of 1 and 0.01 against 0.009 and 0 place the play threshold between 0.009 and
            // 0.01: the first two must play and the last two must pause.
            var videos = new[] { Video("Video1", 1f), Video("Video2", 0.01f), Video("Video3", 0.009f), Video("Video4", 0f) };
            foreach (var v in videos) v.gameObject.SetActive(false);
            var activator = World.Add<ActivateAfterOneSecond>();
            (activator.video1, activator.video2, activator.video3, activator.video4) =
                (videos[0].gameObject, videos[1].gameObject, videos[2].gameObject, videos[3].gameObject);
            World.Play();

            // Nothing is active at 0.9 s and all four are active at 1.1 s, so they switch on
            // together at the one-second mark.
            World.Run(0.9f);
            Assert.DoesNotContain(videos, v => v.gameObject.activeSelf);
            World.Run(0.2f);
            Assert.All(videos, v => Assert.True(v.gameObject.activeSelf));
            Assert.Equal(new[] { true, true, false, false }, Array.ConvertAll(videos, v => v.isPlaying));
            Assert.Equal(new[] { false, false, true, true }, Array.ConvertAll(videos, v => v.isPaused));

            // Swapping the first and last alphas and running one frame flips which of them plays,
            // so visibility is rechecked after activation too.
            videos[0].GetComponent<RawImage>().color = new Color(1, 1, 1, 0);
            videos[3].GetComponent<RawImage>().color = new Color(1, 1, 1, 0.5f);
            World.Frame();
            Assert.True(videos[0].isPaused && videos[3].isPlaying);
        }

        [Fact]
        public void SoundButtonSwitchesEveryListedSourceAndSkipsObjectsWithout()
        {
            World.New();
            var music = World.Add<AudioSource>("Music");
            var effects = World.Add<AudioSource>("Effects");
            // The middle entry has no AudioSource; the controller must log its name and still
            // handle the sources on either side.
            var values = new AudioController_Values
            {
                audioSourceObjects = new List<GameObject> { music.gameObject, World.Obj("Plain"), effects.gameObject },
                soundOnSprite = new Sprite(),
                soundOffSprite = new Sprite()
            };
            var button = World.Add<Button>("SoundButton");
            var image = button.gameObject.AddComponent<Image>();
            World.Add<Audio_Controller>().Set("soundValues", values).Set("toggleSoundButton", button).Set("toggleButtonImage", image);
            World.Play();
            World.Frame();
            Assert.Contains("No AudioSource found on Plain", World.Log.ToString());
            Assert.Same(values.soundOnSprite, image.sprite);

            music.Play();
            button.onClick.Invoke();
            // In the off state every listed source is disabled and the playing music is stopped,
            // the off sprite is shown and the image is tinted red. The second click restores
            // enabled sources, the on sprite and white.
            Assert.False(music.enabled || effects.enabled || music.isPlaying);
            Assert.Same(values.soundOffSprite, image.sprite);
            Assert.Equal(new Color(1, 0, 0), image.color);

            button.onClick.Invoke();
            Assert.True(music.enabled && effects.enabled);
            Assert.Same(values.soundOnSprite, image.sprite);
            Assert.Equal(Color.white, image.color);
        }

        [Fact]
        public void ToggledButtonsFadeInWhenShownAndTurnOffWhenHidden()
        {
            World.New();
            var buttons = new GameObject[2];
            // Each button starts hidden with a fully transparent image and child text, so the
            // fade-in is measured from zero.
            for (int i = 0; i < 2; i++)
            {
                var button = World.Add<Button>("Button" + i);
                button.gameObject.AddComponent<Image>().color = new Color(1, 1, 1, 0);
                World.Add<TextMeshProUGUI>("Text", button.gameObject).color = new Color(0, 0, 0, 0);
                button.gameObject.SetActive(false);
                buttons[i] = button.gameObject;
            }
            var toggle = World.Add<ToggleStateOnClick>();
            toggle.gameObjects = buttons;
            World.Play();

            toggle.toggleObjectState();
            // One frame after showing, image and text alpha are both 0.08. After 0.5 s they are at
            // least 1, and the range lets them pass 1 by up to 0.08.
            World.Frame();
            foreach (var b in buttons)
            {
                Assert.True(b.activeSelf && b.GetComponent<Button>().enabled);
                Assert.Equal(0.08f, b.GetComponent<Image>().color.a, 4);
                Assert.Equal(0.08f, b.transform.GetChild(0).GetComponent<TMP_Text>().color.a, 4);
            }
            World.Run(0.5f);
            Assert.All(buttons, b => Assert.InRange(b.GetComponent<Image>().color.a, 1f, 1.08f));
            Assert.All(buttons, b => Assert.InRange(b.transform.GetChild(0).GetComponent<TMP_Text>().color.a, 1f, 1.08f));

            // Hiding first disables the Button component while the object stays active, then
            // deactivates the object within 0.3 s.
            toggle.toggleObjectState();
            World.Frame();
            Assert.All(buttons, b => Assert.True(b.activeSelf && !b.GetComponent<Button>().enabled));
            World.Run(0.3f);
            Assert.All(buttons, b => Assert.False(b.activeSelf || b.GetComponent<Button>().enabled));
        }

        [Fact]
        public void BackgroundFollowsTheClockAndSkyboxTurnsWithTime()
        {
            World.New();
            var changer = World.Add<ChangeBackgroundBasedOnTime>();
            changer.background = World.Add<Image>("Background");
            (changer.day, changer.night) = (new Sprite(), new Sprite());
            World.Add<RotatingSkybox>();
            World.Play();
            // The hour is read before running, and the expected sprite follows the rule under
            // test: day for hours 8 through 17 inclusive, night otherwise.
            int hour = DateTime.Now.Hour;
            World.Run(1f);

            Assert.Same(hour >= 8 && hour <= 17 ? changer.day : changer.night, changer.background.overrideSprite);
            // After one second of play the skybox's _Rotation is 0.5.
            Assert.Equal(0.5f, RenderSettings.skybox.GetFloat("_Rotation"), 4);
        }

        [Fact]
        public void HandButtonsHideAndShowEachHandWhicheverSlotItIsIn()
        {
            World.New();
            var hands = World.Hands();
            var fist = World.Hand(Vector3.zero);
            // The first tuple item marks the left hand. After the left hand is hidden, slot 0
            // (drawn with true) is hidden, and once the hands swap slots the hiding follows the
            // hand to slot 1.
            hands.Draw((true, fist), (false, fist));
            var manager = World.Add<GripTrainingFactoryManager>("GameManager");
            manager.gameObject.SetActive(false);
            (manager.detectLeftHand, manager.detectRightHand) = (true, true);
            var full = World.Add<DisableHands>();
            full.gameManager = manager.gameObject;
            full.handLandmarksAnnotation = hands.gameObject;
            full.leftHandButtonText = World.Add<TextMeshProUGUI>("Left");
            full.rightHandButtonText = World.Add<TextMeshProUGUI>("Right");
            World.Play();
            World.Frame();

            // Hiding a hand strikes through its button text and clears the matching detect flag on
            // the game manager.
            full.ChangeLeftHandState();
            Assert.Equal(FontStyles.Strikethrough, full.leftHandButtonText.fontStyle);
            Assert.False(manager.detectLeftHand);
            World.Frame();
            Assert.Equal((0f, 0f), Drawn(hands, 0));
            Assert.Equal((15f, 1f), Drawn(hands, 1));

            hands.Draw((false, fist), (true, fist));
            World.Frame();
            Assert.Equal((15f, 1f), Drawn(hands, 0));
            Assert.Equal((0f, 0f), Drawn(hands, 1));

            // Toggling left again and right once leaves left shown with normal text and right
            // hidden. The manager flags match: left true, right false.
            full.ChangeLeftHandState();
            full.ChangeRightHandState();
            Assert.Equal((FontStyles.Normal, FontStyles.Strikethrough), (full.leftHandButtonText.fontStyle, full.rightHandButtonText.fontStyle));
            Assert.True(manager.detectLeftHand && !manager.detectRightHand);
            World.Frame();
            Assert.Equal((0f, 0f), Drawn(hands, 0));
            Assert.Equal((15f, 1f), Drawn(hands, 1));
        }

        [Fact]
        public void SimpleHandButtonsCanStartHiddenAndMenuOpensModuleSelection()
        {
            World.New();
            var hands = World.Hands();
            var fist = World.Hand(Vector3.zero);
            hands.Draw((false, fist), (true, fist));
            var simple = World.Add<DisableHandsSimple>();
            simple.handLandmarksAnnotation = hands.gameObject;
            // With handsActiveOnStart false, both slots are hidden after the first frame, before
            // any button is pressed.
            simple.handsActiveOnStart = false;
            simple.leftHandButtonText = World.Add<TextMeshProUGUI>("Left");
            simple.rightHandButtonText = World.Add<TextMeshProUGUI>("Right");
            World.Play();
            World.Frame();
            Assert.Equal((0f, 0f), Drawn(hands, 0));
            Assert.Equal((0f, 0f), Drawn(hands, 1));

            // Slot 1 holds the left hand here, so the first left toggle from the hidden start
            // shows slot 1 only.
            simple.ChangeLeftHandState();
            World.Frame();
            Assert.Equal((0f, 0f), Drawn(hands, 0));
            Assert.Equal((15f, 1f), Drawn(hands, 1));
            // Right is toggled on and left off. Left text goes strikethrough, right text goes
            // normal, and only slot 0, the right hand, is drawn.
            simple.ChangeRightHandState();
            simple.ChangeLeftHandState();
            Assert.Equal((FontStyles.Strikethrough, FontStyles.Normal), (simple.leftHandButtonText.fontStyle, simple.rightHandButtonText.fontStyle));
            World.Frame();
            Assert.Equal((15f, 1f), Drawn(hands, 0));
            Assert.Equal((0f, 0f), Drawn(hands, 1));

            simple.Menu();
            Assert.Equal("ModuleSelectionOverview", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ModuleOneHandButtonsChangeOnlyDrawingAndText()
        {
            World.New();
            var hands = World.Hands();
            var fist = World.Hand(Vector3.zero);
            hands.Draw((true, fist), (false, fist));
            var moduleOne = World.Add<DisableHandsForModuleOne>();
            moduleOne.handLandmarksAnnotation = hands.gameObject;
            moduleOne.leftHandButtonText = World.Add<TextMeshProUGUI>("Left");
            moduleOne.rightHandButtonText = World.Add<TextMeshProUGUI>("Right");
            World.Play();

            // The test checks only drawing and text. The right hand in slot 1 is hidden with
            // strikethrough text while the left hand in slot 0 stays drawn, and a second toggle
            // undoes both.
            moduleOne.ChangeRightHandState();
            Assert.Equal(FontStyles.Strikethrough, moduleOne.rightHandButtonText.fontStyle);
            World.Frame();
            Assert.Equal((15f, 1f), Drawn(hands, 0));
            Assert.Equal((0f, 0f), Drawn(hands, 1));
            moduleOne.ChangeRightHandState();
            World.Frame();
            Assert.Equal(FontStyles.Normal, moduleOne.rightHandButtonText.fontStyle);
            Assert.Equal((15f, 1f), Drawn(hands, 1));
        }

        [Fact]
        public void BoundingBoxesOfTheFirstTwoDetectionsAreHiddenAndFewerDoNotFail()
        {
            World.New();
            (RectangleAnnotation box, PointListAnnotation keypoints)[] Detections(string name, int count)
            {
                var list = World.Add<DetectionListAnnotation>("DetectionList", World.Add<GetRidOfBoundingBox>(name).gameObject);
                var made = new (RectangleAnnotation, PointListAnnotation)[count];
                for (int i = 0; i < count; i++)
                {
                    var detection = World.Obj("Detection" + i, list.gameObject);
                    made[i] = (World.Add<RectangleAnnotation>("Rectangle", detection), World.Add<PointListAnnotation>("Keypoints", detection));
                }
                return made;
            }
            var three = Detections("PalmDetections", 3);
            var single = Detections("OnePalm", 1);
            World.Play();
            World.Frame();

            // Only the first two detections are hidden: their line width and radius are 0, while
            // the third keeps 1 and 15. A list with one detection is hidden without logging an
            // exception.
            Assert.Equal(new[] { 0f, 0f, 1f }, Array.ConvertAll(three, d => d.box.lineWidth));
            Assert.Equal(new[] { 0f, 0f, 15f }, Array.ConvertAll(three, d => d.keypoints.radius));
            Assert.Equal((0f, 0f), (single[0].box.lineWidth, single[0].keypoints.radius));
            Assert.DoesNotContain("Exception", World.Log.ToString());
        }

        [Fact]
        public void StaticImageSourceSelectsPlaysAndStopsItsTextures()
        {
            var first = new Texture2D(2, 2, TextureFormat.ARGB32, false) { name = "First" };
            var second = new Texture2D(2, 2, TextureFormat.ARGB32, false) { name = "Second" };
            var pixels = new[] { Color.red, Color.green, Color.black, Color.white };
            second.SetPixels(pixels);
            // The source gets two textures and two resolutions, lists the texture names as
            // candidates and starts on the first.
            var source = new StaticImageSource(new Texture[] { first, second },
                new[] { new ResolutionStruct(4, 4, 0), new ResolutionStruct(8, 6, 0) });

            Assert.Equal(new[] { "First", "Second" }, source.sourceCandidateNames);
            Assert.Equal("First", source.sourceName);
            // Selecting the second texture changes the name but not the size: width and height
            // stay 4 by 4, the first resolution.
            source.SelectSource(1);
            Assert.Equal("Second", source.sourceName);
            Assert.Equal((4, 4), (source.textureWidth, source.textureHeight));

            // One step of the Play enumerator yields a 4 by 4 ARGB32 copy of the 2 by 2 texture,
            // with each source pixel filling a 2 by 2 block. For x 3, y 2 the index is 2 / 2 * 2 +
            // 3 / 2 = 3, which is white.
            source.Play().MoveNext();
            var texture = Assert.IsType<Texture2D>(source.GetCurrentTexture());
            Assert.Equal((4, 4, TextureFormat.ARGB32), (texture.width, texture.height, texture.format));
            var shown = texture.GetPixels();
            for (int y = 0; y < 4; y++)
            for (int x = 0; x < 4; x++)
                Assert.Equal(pixels[y / 2 * 2 + x / 2], shown[y * 4 + x]);

            // Playing again, and pausing then resuming, keep the same texture instance; Pause
            // clears isPlaying and Resume sets it.
            source.Play().MoveNext();
            Assert.Same(texture, source.GetCurrentTexture());
            source.Pause();
            Assert.False(source.isPlaying);
            source.Resume().MoveNext();
            Assert.True(source.isPlaying);
            Assert.Same(texture, source.GetCurrentTexture());

            // After Stop the texture is gone and Resume throws InvalidOperationException;
            // selecting index 2 of two textures throws ArgumentException.
            source.Stop();
            Assert.Null(source.GetCurrentTexture());
            Assert.Throws<InvalidOperationException>(() => source.Resume().MoveNext());
            Assert.Throws<ArgumentException>(() => source.SelectSource(2));
        }
    }
}
