using System;
using System.Collections.Generic;
using System.Linq;
using _Scripts;
using Mediapipe.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TherapyTests
    {
        /// <summary>
        /// Base point for hands that should touch nothing: 3000 units out on both axes, far from
        /// every place a target is put or checked here.
        /// </summary>
        static readonly Vector3 Away = new Vector3(3000, 3000, 0);

        /// <summary>A UI image with a body and a solid circle collider.</summary>
        static GameObject Target(string name, GameObject parent, float radius)
        {
            var target = World.Add<RawImage>(name, parent).gameObject;
            target.AddComponent<Rigidbody2D>();
            // Module 1's sphere uses radius 50 and module 4's target 25.
            target.AddComponent<CircleCollider2D>().radius = radius;
            return target;
        }

        /// <summary>
        /// Returns the GameObject because the module fields take GameObjects; the value is read
        /// back through GetComponent&lt;Slider&gt;.
        /// </summary>
        static GameObject Slider(string name, float value, GameObject parent)
        {
            var slider = World.Add<Slider>(name, parent);
            slider.value = value;
            return slider.gameObject;
        }

        /// <summary>
        /// Used for the game panel, which the countdown later activates, and for each module's
        /// solution object, which every scene here creates hidden.
        /// </summary>
        static GameObject Inactive(string name, GameObject parent = null)
        {
            var obj = World.Obj(name, parent);
            obj.SetActive(false);
            return obj;
        }

        /// <summary>The menu's start button begins the countdown, which swaps menu and game panel and starts the module.</summary>
        static ThreeSecondCountdown Countdown(GameObject gameManager, GameObject menu, GameObject hud, out Button start)
        {
            var countdown = World.Add<ThreeSecondCountdown>("Countdown");
            countdown.countDown = World.Add<TextMeshProUGUI>("CountdownText", countdown.gameObject);
            countdown.gameManager = gameManager;
            // CountDown reads element 0 of this array as the menu, so the menu must stay first.
            countdown.setTheseToInactive = new[] { menu };
            countdown.setTheseToActive = new[] { hud };
            // The start button is a child of the menu, so hiding the menu hides it too; a second
            // start needs the menu shown again.
            start = World.Add<Button>("StartButton", menu);
            start.onClick.AddListener(countdown.BeginCountdown);
            return countdown;
        }

        /// <summary>Clicks start, steps until the countdown hides the menu; returns its texts.</summary>
        static List<string> CountDown(ThreeSecondCountdown countdown, Button start)
        {
            var texts = new List<string>();
            var menu = countdown.setTheseToInactive[0];
            start.onClick.Invoke();
            // Never returns if the countdown does not hide the menu. A text is recorded after
            // every frame, so each shown value appears once per frame it lasts, with repeats.
            while (menu.activeSelf)
            {
                World.Frame();
                texts.Add(countdown.countDown.text);
            }
            return texts;
        }

        /// <summary>
        /// Therapy Module 1's scene: the game manager, the bouncing sphere and the hand annotation on
        /// one canvas, a menu with the sliders, the minutes field and the start button, a game panel
        /// with timer, score and back button (whose click stops the game), and the countdown.
        /// </summary>
        static TherapyModule1 Module1Scene(out ThreeSecondCountdown countdown, out Button start)
        {
            World.New();
            var canvas = World.Obj("Canvas");
            var menu = World.Obj("Menu", canvas);
            var hud = Inactive("GamePanel", canvas);
            var module = World.Add<TherapyModule1>("GameManager");
            module.bounceSphere = Target("BounceSphere", canvas, 50);
            module.speedSlider = Slider("SpeedSlider", 20, menu);
            module.sizeSlider = Slider("SizeSlider", 1, menu);
            module.timeInputField = World.Add<TMP_InputField>("MinutesField", menu);
            module.timer = World.Add<TextMeshProUGUI>("Timer", hud);
            module.scoreText = World.Add<TextMeshProUGUI>("Score", hud);
            module.solution = Inactive("Solution", canvas);
            module.backButton = World.Add<Button>("BackButton", hud);
            // The timed end shows up in the tests as a click on this button, so listeners added
            // later count game ends.
            module.backButton.onClick.AddListener(module.StopGame);
            // The module reaches the annotation through this GameObject; tests draw hands on its
            // MultiHandLandmarkListAnnotation.
            module.handLandmarksAnnotation = World.Hands(canvas).gameObject;
            countdown = Countdown(module.gameObject, menu, hud, out start);
            World.Play();
            return module;
        }

        /// <summary>Each frame draws a left hand made around the target's place, then steps.</summary>
        static void Follow(MultiHandLandmarkListAnnotation hands, GameObject target, float seconds, Func<Vector3, Vector3[]> hand)
        {
            // seconds / 0.02, rounded, gives the frame count: 2 s is 100 frames, 1 s is 50. The
            // target's position is re-read on every frame, so the hand keeps up with a moving
            // target.
            for (int i = (int)Math.Round(seconds / 0.02f); i > 0; i--)
            {
                hands.Draw((true, hand(target.transform.localPosition)));
                World.Frame();
            }
        }

        /// <summary>Only landmark 7 (not the last checked, 19) on the target.</summary>
        static Vector3[] OneFingerOn(Vector3 target) => World.Hand(Away, (7, target));

        /// <summary>
        /// The speed slider at 0 for two frames stops the moving object; back at the given speed,
        /// returns how far it then moves in a frame (speed × 0.02 on each moving axis).
        /// </summary>
        static Vector3 StepAfterZeroSpeed(GameObject speedSlider, float value, GameObject moving)
        {
            var speed = speedSlider.GetComponent<Slider>();
            speed.value = 0;
            // 0.04 s is two frames of 0.02 s.
            World.Run(0.04f);
            speed.value = value;
            // Two more frames at the new speed pass before the measured frame.
            World.Run(0.04f);
            var before = moving.transform.localPosition;
            World.Frame();
            // At speed 20 this is 20 × 0.02 = 0.4 on a moving axis; at 100 it is 2.
            return moving.transform.localPosition - before;
        }

        /// <summary>
        /// Drops the trailing % of a text such as "55%" and parses it with the current culture; a
        /// text with no number throws.
        /// </summary>
        static float Percent(TMP_Text score) => float.Parse(score.text.TrimEnd('%'));

        [Fact]
        public void Module1StartsOnceAfterCountdownScoresAnyLandmarkAndEndsOnTime()
        {
            var module = Module1Scene(out var countdown, out var start);
            var hands = module.handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>();
            var sphere = module.bounceSphere.GetComponent<RawImage>();
            int backClicks = 0;
            module.backButton.onClick.AddListener(() => backClicks++);
            // A minutes entry that is not a number; the 4:59 one frame after the countdown shows
            // that the module runs five minutes for it.
            module.timeInputField.text = "five";

            // Checked before start: the sphere already moves 0.4 a frame on x while the menu
            // shows.
            Assert.Equal(0.4f, Math.Abs(StepAfterZeroSpeed(module.speedSlider, 20, module.bounceSphere).x), 3);

            var texts = CountDown(countdown, start);
            // Distinct removes the per-frame repeats and leaves the shown values in order: 3, 2,
            // 1, 0.
            Assert.Equal(new[] { "3", "2", "1", "0" }, texts.Distinct().Take(4));
            // The timer's parent is the game panel, which the countdown has just activated.
            Assert.True(module.timer.transform.parent.gameObject.activeSelf);
            World.Frame();
            Assert.Equal("4:59", module.timer.text);

            // Two seconds with landmark 7 on the sphere: every frame is a hit, so the sphere is
            // green and the score 100%.
            Follow(hands, module.bounceSphere, 2, OneFingerOn);
            Assert.Equal(Color.green, sphere.color);
            Assert.Equal("100%", module.scoreText.text);

            // Two seconds with the hand away: about half of the four seconds were hits, so the
            // check allows 40 to 60, and the sphere turns red.
            Follow(hands, module.bounceSphere, 2, _ => World.Hand(Away));
            Assert.Equal(Color.red, sphere.color);
            Assert.InRange(Percent(module.scoreText), 40, 60);
            // Counted from one start: a second start 3 s after the first would read 4:58.
            Assert.Equal("4:55", module.timer.text);
            // The countdown text keeps its last value while the game runs.
            Assert.Equal(texts.Last(), countdown.countDown.text);

            // Draw with no hands deactivates both slots, so no landmark is seen during the second
            // run.
            hands.Draw();
            // The countdown left the menu and its start button hidden; showing it again lets the
            // second start through.
            countdown.setTheseToInactive[0].SetActive(true);
            module.timeInputField.text = "1";
            CountDown(countdown, start);
            World.Frame();
            // A minutes entry of 1 reads 0:59 one frame in.
            Assert.Equal("0:59", module.timer.text);
            // After 58 s more, the game has not ended. After 3 s beyond that, the timed end has
            // clicked back exactly once.
            World.Run(58);
            Assert.Equal(0, backClicks);
            World.Run(3);
            Assert.Equal(1, backClicks);
        }

        [Fact]
        public void Module1ControllerRunsFiveMinutesFromDropdownScoresTheHandAndEndsThroughBackButton()
        {
            World.New();
            var canvas = World.Obj("Canvas");
            var menu = World.Obj("Menu", canvas);
            var controller = World.Add<TherapyModule1_Controller>("GameManager");
            controller.bounceSphere = Target("BounceSphere", canvas, 50);
            controller.speedSlider = Slider("SpeedSlider", 20, menu);
            controller.sizeSlider = Slider("SizeSlider", 1, menu);
            // The controller takes its minutes from a dropdown, not the input field. Left at its
            // default, the dropdown gives five minutes, as the 4:59 below shows.
            controller.timeDropDown = World.Add<TMP_Dropdown>("MinutesDropdown", menu).gameObject;
            controller.timer = World.Add<TextMeshProUGUI>("Timer", canvas);
            controller.scoreText = World.Add<TextMeshProUGUI>("Score", canvas);
            controller.solution = Inactive("Solution", canvas);
            controller.handLandmarksAnnotation = World.Hands(canvas).gameObject;
            // StopGame clicks the back button itself, so the click leads back to the menu.
            controller.backButton = World.Add<Button>("BackButton", canvas);
            int backClicks = 0;
            controller.backButton.onClick.AddListener(() => { backClicks++; menu.SetActive(true); });
            var start = World.Add<Button>("StartButton", menu);
            // No countdown here: start hides the menu and calls StartGame directly.
            start.onClick.AddListener(() => { menu.SetActive(false); controller.StartGame(); });
            World.Play();

            start.onClick.Invoke();
            World.Frame();
            Assert.Equal("4:59", controller.timer.text);
            // Measured after start this time, and again 0.4 a frame at speed 20.
            Assert.Equal(0.4f, Math.Abs(StepAfterZeroSpeed(controller.speedSlider, 20, controller.bounceSphere).x), 3);
            World.Run(1);
            // With no hand drawn, the score reads 0%.
            Assert.Equal("0%", controller.scoreText.text);

            var hands = controller.handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>();
            // Landmark 7 on the sphere for one second turns it green.
            Follow(hands, controller.bounceSphere, 1, OneFingerOn);
            Assert.Equal(Color.green, controller.bounceSphere.GetComponent<RawImage>().color);
            Assert.Equal("100%", controller.scoreText.text);
            // Hands are removed so the remaining minutes pass with no landmarks.
            hands.Draw();

            // Each minute counts down from 59, so the 5 minutes end after about 295 s.
            World.Run(292);
            Assert.Equal(0, backClicks);
            // The end comes through a click on the back button, whose listener shows the menu
            // again, and the timer stops at 0:00.
            World.Run(2);
            Assert.Equal(1, backClicks);
            Assert.True(menu.activeSelf);
            Assert.Equal("0:00", controller.timer.text);
        }

        [Fact]
        public void BarModulesBounceAndScoreTheCircleWithinTheBar()
        {
            // The same checks run for module 2 with the vertical bar and module 3 with the
            // horizontal one. Along and At pick the axis the bar moves on.
            foreach (bool vertical in new[] { true, false })
            {
                float Along(Vector3 v) => vertical ? v.y : v.x;
                Vector3 At(float a) => vertical ? new Vector3(0, a, 0) : new Vector3(a, 0, 0);
                // The bar's travel limit: 400 on y when vertical, 800 on x when horizontal.
                float bound = vertical ? 400 : 800;

                World.New();
                var canvas = World.Obj("Canvas");
                var menu = World.Obj("Menu", canvas);
                var hud = Inactive("GamePanel", canvas);
                var manager = World.Obj("GameManager");
                // Typed as MonoBehaviour so one path serves both modules. Fields are set by name
                // through Set, and the casts below are only needed to reach StopGame.
                MonoBehaviour module = vertical ? manager.AddComponent<TherapyModule2>() : manager.AddComponent<TherapyModule3>();
                var bar = World.Add<RawImage>(vertical ? "VerticalBar" : "HorizontalBar", canvas).gameObject;
                bar.AddComponent<Rigidbody2D>();
                // The collider takes the rect's size: 1600 by 100 for the vertical-moving bar, 100
                // by 800 for the horizontal one.
                bar.GetComponent<RectTransform>().sizeDelta = vertical ? new Vector2(1600, 100) : new Vector2(100, 800);
                bar.AddComponent<BoxCollider2D>().size = bar.GetComponent<RectTransform>().sizeDelta;
                var circle = World.Add<RawImage>("Circle", canvas).gameObject;
                var timer = World.Add<TextMeshProUGUI>("Timer", hud);
                var score = World.Add<TextMeshProUGUI>("Score", hud);
                var back = World.Add<Button>("BackButton", hud);
                var hands = World.Hands(canvas);
                // Speed 100 moves the bar 100 × 0.02 = 2 units a frame.
                var speed = Slider("SpeedSlider", 100, menu);
                // Field names differ by module: verticalBar and verticallyMovingCircle for module
                // 2, horizontalBar and horizontallyMovingCircle for module 3.
                module.Set(vertical ? "verticalBar" : "horizontalBar", bar)
                    .Set(vertical ? "verticallyMovingCircle" : "horizontallyMovingCircle", circle)
                    .Set("speedSlider", speed)
                    .Set("sizeSlider", Slider("SizeSlider", 2, menu))
                    .Set("timeInputField", World.Add<TMP_InputField>("MinutesField", menu))
                    .Set("timer", timer).Set("scoreText", score).Set("backButton", back)
                    .Set("solution", Inactive("Solution", canvas))
                    .Set("handLandmarksAnnotation", hands.gameObject);
                back.onClick.AddListener(vertical ? ((TherapyModule2)module).StopGame : ((TherapyModule3)module).StopGame);
                var countdown = Countdown(manager, menu, hud, out var start);
                World.Play();

                // bound × 1.6 frames at 2 units cover 3.2 × bound. For 400, 640 frames give 1280
                // units, enough for 400 up and 800 down.
                float min = 0, max = 0;
                // From 0 to the upper bound, then to the lower one, at 2 units a frame.
                for (int i = 0; i < bound * 1.6f; i++)
                {
                    World.Frame();
                    min = Math.Min(min, Along(bar.transform.localPosition));
                    max = Math.Max(max, Along(bar.transform.localPosition));
                }
                // The bar reaches each bound and passes it by at most 3 units.
                Assert.InRange(max, bound, bound + 3);
                Assert.InRange(min, -bound - 3, -bound);

                // After the speed slider at 0, back at 100 the bar moves 2 a frame again.
                Assert.Equal(2, Math.Abs(Along(StepAfterZeroSpeed(speed, 100, bar))), 3);

                // Hands are drawn only after the countdown, once the module plays.
                CountDown(countdown, start);
                // Landmark 3 lifts the average (of landmarks 0 to 19) by 20; landmark 20 is not counted.
                Vector3[] Near(float offset, float at) => World.Hand(At(at + offset - 20), (3, At(at + offset + 380)), (20, At(5000)));
                // Near(80, a) puts 19 landmarks at a + 60 and landmark 3 at a + 460, so the mean
                // of landmarks 0 to 19 is a + 60 + 400 / 20 = a + 80.
                var hand = Near(80, Along(bar.transform.localPosition));
                hands.Draw((true, hand));
                World.Frame();
                // The circle sits at that mean along the bar's axis; landmark 20, at 5000, is left
                // out.
                Assert.Equal(hand.Take(20).Average(p => Along(p)), Along(circle.transform.localPosition), 3);

                // An offset of 80 from the bar counts as within it, turning bar and circle green
                // and the score 100%.
                Follow(hands, bar, 2, p => Near(80, Along(p)));
                Assert.Equal(Color.green, bar.GetComponent<RawImage>().color);
                Assert.Equal(Color.green, circle.GetComponent<RawImage>().color);
                Assert.Equal("100%", score.text);

                // An offset of 120 is outside: both turn red, and two seconds on after two seconds
                // off leaves about half.
                Follow(hands, bar, 2, p => Near(120, Along(p)));
                Assert.Equal(Color.red, bar.GetComponent<RawImage>().color);
                Assert.Equal(Color.red, circle.GetComponent<RawImage>().color);
                Assert.InRange(Percent(score), 40, 60);
            }
        }

        [Fact]
        public void Module4MovesTargetOnlyForAGripAndScoresGoals()
        {
            World.New();
            var canvas = World.Obj("Canvas");
            var menu = World.Obj("Menu", canvas);
            var hud = Inactive("GamePanel", canvas);
            var module = World.Add<TherapyModule4>("GameManager");
            module.randomlyTeleportingSphere = Target("RandomlyTeleportingSphere", canvas, 25);
            module.randomlyTeleportingSphere.tag = "RandomlyTeleportingSphere";
            // The goal has a collider but no body, and starts at (600, 300), away from the target.
            module.XGonGiveItToYou = World.Add<RawImage>("Goal", canvas).gameObject;
            module.XGonGiveItToYou.AddComponent<CircleCollider2D>().radius = 25;
            module.XGonGiveItToYou.tag = "XGonGiveItToYou";
            module.XGonGiveItToYou.transform.localPosition = new Vector3(600, 300, 0);
            module.sizeSlider = Slider("SizeSlider", 1.5f, menu);
            module.timeInputField = World.Add<TMP_InputField>("MinutesField", menu);
            module.timer = World.Add<TextMeshProUGUI>("Timer", hud);
            module.scoreText = World.Add<TextMeshProUGUI>("Score", hud);
            module.solution = Inactive("Solution", canvas);
            module.backButton = World.Add<Button>("BackButton", hud);
            module.backButton.onClick.AddListener(module.StopGame);
            module.handLandmarksAnnotation = World.Hands(canvas).gameObject;
            // Both hand models come from World.Model; the grip checks below run once for each
            // side.
            module.leftHandModelAsset = World.Model();
            module.rightHandModelAsset = World.Model();
            var hands = module.handLandmarksAnnotation.GetComponent<MultiHandLandmarkListAnnotation>();
            var countdown = Countdown(module.gameObject, menu, hud, out var start);
            World.Play();
            var target = module.randomlyTeleportingSphere.transform;

            CountDown(countdown, start);
            // The size slider's 1.5 becomes the target's scale on all three axes once the game
            // starts.
            Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), target.localScale);
            foreach (bool left in new[] { true, false })
            {
                // A fist on the target, beside its centre, pulls it there.
                var fist = target.localPosition + new Vector3(30, 0, 0);
                // World.Hand(fist) puts every landmark at one point, a closed hand 30 units from
                // the centre, and one frame moves the target's centre onto it.
                hands.Draw((left, World.Hand(fist)));
                World.Frame();
                Assert.Equal(fist, target.localPosition);

                // An open hand (landmark 1 100 units off) is on the target but leaves it.
                var wrist = fist + new Vector3(30, 0, 0);
                // The wrist is 30 from the moved centre, and landmark 1 set 100 back opens the
                // hand: the sphere turns green but stays put.
                hands.Draw((left, World.Hand(wrist, (1, wrist - new Vector3(100, 0, 0)))));
                World.Frame();
                Assert.Equal(Color.green, module.randomlyTeleportingSphere.GetComponent<RawImage>().color);
                Assert.Equal(fist, target.localPosition);
                // Moving landmark 20 out by 100 also counts as open, so landmark 20 takes part in
                // this grip check.
                hands.Draw((left, World.Hand(wrist, (20, wrist - new Vector3(100, 0, 0)))));
                World.Frame();
                Assert.Equal(fist, target.localPosition);
            }
            // Hands are removed so no grip moves the target during the goal checks.
            hands.Draw();

            // The target on the goal: both go to new random places and a point is scored.
            var goal = module.XGonGiveItToYou.transform;
            // The goal placed on the target makes the next frame count a goal.
            goal.localPosition = target.localPosition;
            var before = target.localPosition;
            World.Frame();
            Assert.NotEqual(before, target.localPosition);
            Assert.NotEqual(before, goal.localPosition);
            // Both new places lie within ±900 on x and ±450 on y.
            Assert.All(new[] { target.localPosition, goal.localPosition }, p => Assert.True(Math.Abs(p.x) <= 900 && Math.Abs(p.y) <= 450));
            // The score text shows the point one frame later.
            World.Frame();
            Assert.Equal("1", module.scoreText.text);

            // The teleporting-sphere script on the target: any solid overlap teleports.
            target.localPosition = new Vector3(-600, -300, 0);
            goal.localPosition = new Vector3(600, 300, 0);
            // One frame with the two objects apart; the score read after it is the base for the
            // next point.
            World.Frame();
            int points = int.Parse(module.scoreText.text);
            // A plain collider with no body, placed right on the target.
            var obstacle = World.Add<RawImage>("Obstacle", canvas).gameObject.AddComponent<CircleCollider2D>();
            obstacle.radius = 25;
            obstacle.transform.localPosition = target.localPosition;
            // The script is added only now, so the goal scored above came from the module alone.
            target.gameObject.AddComponent<TherapyModule4RandomlyTeleportingSphere>().gameManager = module.gameObject;
            World.Frame();
            Assert.NotEqual(new Vector3(-600, -300, 0), target.localPosition);
            Assert.NotEqual(new Vector3(600, 300, 0), goal.localPosition);
            World.Frame();
            Assert.Equal((points + 1).ToString(), module.scoreText.text);
        }

        [Fact]
        public void HandTrackingSphereGoesToTheSeenHandsCentre()
        {
            World.New();
            var canvas = World.Obj("Canvas");
            var sphere = World.Obj("Sphere", canvas);
            var hands = World.Hands(canvas);
            // Fields set by name: the annotation to read hands from and the sphere to move.
            var controller = World.Add<HandTrackingSphere_Controller>("SphereController")
                .Set("handLandmarksAnnotation", hands.gameObject).Set("sphere", sphere);
            World.Play();
            // Landmark 5 moves the centre of landmarks 0 to 19 by a twentieth; landmark 20 is not counted.
            var left = World.Hand(new Vector3(100, 50, 0), (5, new Vector3(300, 250, 0)), (20, new Vector3(9000, 0, 0)));
            // Centre of right: (-200, -100) + ((-400, 100) - (-200, -100)) / 20 = (-210, -90).
            var right = World.Hand(new Vector3(-200, -100, 0), (5, new Vector3(-400, 100, 0)));

            hands.Draw((true, left));
            World.Frame();
            // Centre of left: (100, 50) + (200, 200) / 20 = (110, 60), with landmark 20 left out.
            Assert.Equal(new Vector3(110, 60, 0), sphere.transform.localPosition);

            // With both hands seen, the sphere takes the right hand's centre.
            hands.Draw((true, left), (false, right));
            World.Frame();
            Assert.Equal(new Vector3(-210, -90, 0), sphere.transform.localPosition);

            // The hands are not redrawn; with right-hand detection off, the same two hands put the
            // sphere back on the left hand's centre.
            controller.Set("detectRightHand", false);
            World.Frame();
            Assert.Equal(new Vector3(110, 60, 0), sphere.transform.localPosition);

            controller.Set("detectLeftHand", false);
            // Both sides are now off and the hands swap sides, yet the sphere stays where it was.
            hands.Draw((true, right), (false, left));
            World.Frame();
            Assert.Equal(new Vector3(110, 60, 0), sphere.transform.localPosition);
        }
    }
}
