/*
 * Checks the hand-gesture components against the placeholder model from World.Model, fed with
 * landmark sets drawn as left (true) or right (false) hands. Fist and Okay are the base poses;
 * Little moves only landmark 20 to reach gestures 7 and 8, and ThumbsUpFistModel edits the model
 * bytes so a fist predicts gesture 2. The tests cover the gesture label, grip prediction, the
 * training program's progress and buttons, and the grip factory's grabbing, box, net and spawner.
 * They also cover the CSV written while recording training data, which swaps Application.dataPath
 * and the current culture and restores both in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using _Scripts;
using Mediapipe.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GestureTests
    {
        /// <summary>A fist (gesture 0) and landmark 1 pushed 100 units left (gesture 1, "Okay").</summary>
        private static readonly Vector3[] Fist = World.Hand(Vector3.zero);
        private static readonly Vector3[] Okay = World.Hand(Vector3.zero, (1, new Vector3(-100, 0, 0)));

        [Fact]
        public void GesturePredictionNamesTheLeftHandsGestureAndIgnoresTheRightHand()
        {
            World.New();
            var hands = World.Hands();
            var prediction = World.Add<GesturePrediction>();
            prediction.leftHandModelAsset = prediction.rightHandModelAsset = World.Model();
            prediction.detectLeftHand = true;
            prediction.handLandmarksAnnotation = hands.gameObject;
            prediction.currentGestureText = World.Add<TextMeshProUGUI>("Gesture");
            // This second component detects both hands, with the edited model on the right.
            var both = World.Add<GesturePrediction>("Both");
            both.leftHandModelAsset = World.Model();
            both.rightHandModelAsset = ThumbsUpFistModel();
            both.detectLeftHand = both.detectRightHand = true;
            both.handLandmarksAnnotation = hands.gameObject;
            both.currentGestureText = World.Add<TextMeshProUGUI>("BothGesture");
            World.Play();

            hands.Draw((true, Fist));
            World.Frame();
            Assert.Equal("Fistbump", prediction.currentGestureText.text);
            Assert.Equal("Fistbump", both.currentGestureText.text);
            hands.Draw((true, Okay));
            World.Frame();
            Assert.Equal("Okay", prediction.currentGestureText.text);
            // A right-hand fist leaves the left-only component at its last label, while the
            // two-handed one reads it through the edited right model as Thumbs Up.
            hands.Draw((false, Fist));
            World.Run(0.1f);
            Assert.Equal("Okay", prediction.currentGestureText.text);
            Assert.Equal("Thumbs Up", both.currentGestureText.text);

            // Landmark 20 gives inputs 38 and 39, which the placeholder maps to gestures 7 and 8.
            hands.Draw((true, Little(-100, 0)));
            World.Frame();
            Assert.Equal("Rad Dawg", prediction.currentGestureText.text);
            // The right hand with landmark 20 moved down gives the second component gesture 8.
            hands.Draw((false, Little(0, -100)));
            World.Frame();
            Assert.Equal("Looser", both.currentGestureText.text);
        }

        /// <summary>The placeholder model with its bias moved from gesture 0 to gesture 2, so a fist reads "Thumbs Up".</summary>
        private static Unity.Barracuda.NNModel ThumbsUpFistModel()
        {
            // LastIndexOf finds the last four bytes equal to 1f; those bytes are written 8 bytes,
            // two floats, further on, and the original four are zeroed.
            var model = World.Model();
            var one = BitConverter.GetBytes(1f);
            int bias = model.modelData.AsSpan().LastIndexOf(one);
            one.CopyTo(model.modelData, bias + 8);
            Array.Clear(model.modelData, bias, 4);
            return model;
        }

        [Fact]
        public void GripCountShowsZeroRunsAndPredictsWithTheLeftModel()
        {
            World.New();
            var grip = World.Add<GripCount_Controller>();
            grip.leftHandModelAsset = grip.rightHandModelAsset = World.Model();
            var count = World.Add<TextMeshProUGUI>("Count");
            grip.Set("countText", count);
            World.Play();

            // After 0.1 s the count text shows 0 and nothing has thrown.
            World.Run(0.1f);
            Assert.Equal("0", count.text);
            Assert.DoesNotContain("Exception", World.Log.ToString());
            var row = new float[1, 50];
            // Predict takes a 1 × 50 row: all zeros gives 0, and 100 in the first input gives 1,
            // as Okay's landmark 1 at x -100 does, since inputs are offsets with the sign turned.
            Assert.Equal(0, grip.Predict(row));
            row[0, 0] = 100;
            Assert.Equal(1, grip.Predict(row));
        }

        [Fact]
        public void GestureTrainingAdvancesOnTheAskedHandAndItsButtonsWork()
        {
            World.New();
            var hands = World.Hands();
            var palm = World.Add<DetectionListAnnotation>("Palm");
            // Seventeen sprites are given, one per gesture index; the sprite shown names the
            // gesture asked for.
            var program = World.Add<GestureTrainingProgram>();
            program.leftHandModelAsset = program.rightHandModelAsset = World.Model();
            program.gestureSprites = Enumerable.Range(0, 17).Select(_ => new Sprite()).ToArray();
            program.gestureImage = World.Add<Image>("GestureImage").gameObject;
            program.fadeOutBlack = World.Add<Image>("Fade");
            program.fadeOutBlack.gameObject.SetActive(false);
            program.waitTime = 0.02f;
            program.popSound = World.Add<AudioSource>("Pop");
            program.verbalInstructions = World.Add<AudioSource>("Voice");
            program.buttonSound = World.Add<AudioSource>("Button");
            program.leftSound = new AudioClip();
            program.rightSound = new AudioClip();
            program.handLandmarksAnnotation = hands.gameObject;
            program.palmDettectionsAnnotation = palm.gameObject;
            program.handsButtonText = World.Add<TextMeshProUGUI>("HandsText");
            program.soundControlButtonText = World.Add<TextMeshProUGUI>("SoundText");
            program.leftHandButtonText = World.Add<TextMeshProUGUI>("LeftText");
            program.rightHandButtonText = World.Add<TextMeshProUGUI>("RightText");
            var image = program.gestureImage.GetComponent<Image>();
            Transform scale = program.gestureImage.transform;
            World.Play();

            // The first frame plays the pop sound, shows sprite 1 and picks a hand; the test reads
            // that hand from the instruction clip, and the image is mirrored (x scale -0.8) for
            // the right.
            World.Frame();
            Assert.Equal(1, program.popSound.PlayCount);
            Assert.Same(program.gestureSprites[1], image.overrideSprite);
            bool left = program.verbalInstructions.clip == program.leftSound;
            Assert.Equal(left ? 0.8f : -0.8f, scale.localScale.x);

            // Okay on the other hand and a fist on the asked hand leave the task unchanged; Okay
            // on the asked hand advances to sprite 2 and plays the instruction a second time.
            hands.Draw((!left, Okay));
            World.Frame();
            hands.Draw((left, Fist));
            World.Frame();
            Assert.Same(program.gestureSprites[1], image.overrideSprite);
            hands.Draw((left, Okay));
            World.Frame();
            Assert.Same(program.gestureSprites[2], image.overrideSprite);
            Assert.Equal(2, program.verbalInstructions.PlayCount);
            // The left hand is the first child drawn, the right the second; the moved little
            // finger gives 7 and 8.
            hands.Draw((true, Little(-100, 0)), (false, Little(0, -100)));
            Assert.Equal((7, 8), (program.PredictLeft(hands.transform.GetChild(0).gameObject),
                program.PredictRight(hands.transform.GetChild(1).gameObject)));
            hands.Draw();

            // HideHands toggles: the first call sets the point radius to 0, the second restores
            // point radius, line width and palm keypoint radius to 1.
            program.HideHands();
            Assert.Equal("Show Hands", program.handsButtonText.text);
            Assert.Equal(0f, hands.transform.GetChild(0).GetChild(0).GetComponent<PointListAnnotation>().radius);
            program.HideHands();
            Assert.Equal("Hide Hands", program.handsButtonText.text);
            Assert.Equal(1f, hands.transform.GetChild(1).GetChild(0).GetComponent<PointListAnnotation>().radius);
            Assert.Equal(1f, hands.transform.GetChild(0).GetChild(1).GetComponent<ConnectionListAnnotation>().lineWidth);
            Assert.Equal(1f, palm.keypointRadius);

            program.DisableSound();
            Assert.False(program.popSound.gameObject.activeSelf || program.buttonSound.gameObject.activeSelf);
            Assert.Equal("Enable Sound", program.soundControlButtonText.text);

            // With the left hand struck through, each of ten successes asks for the right hand and
            // mirrors the image.
            program.ToggleLeftHand();
            Assert.Equal(FontStyles.Strikethrough, program.leftHandButtonText.fontStyle);
            for (int i = 0; i < 10; i++)
            {
                program.OnSuccessfullGesture();
                Assert.Same(program.rightSound, program.verbalInstructions.clip);
                Assert.Equal(-0.8f, scale.localScale.x);
            }

            // Exit fades the image to opaque black and loads the module selection scene within 3
            // s.
            program.Exit();
            World.Run(3);
            Assert.True(program.fadeOutBlack.gameObject.activeSelf);
            Assert.True(program.fadeOutBlack.color.a > 0.98f && program.fadeOutBlack.color.r == 0);
            Assert.Equal("ModuleSelectionOverview", SceneManager.GetActiveScene().name);
        }

        /// <summary>A fist with only landmark 20, the little finger's tip, moved.</summary>
        private static Vector3[] Little(float x, float y) => World.Hand(Vector3.zero, (20, new Vector3(x, y, 0)));

        private static GameObject Item(string name, string tag, Vector3 at)
        {
            var item = World.Obj(name);
            item.tag = tag;
            item.transform.position = at;
            item.AddComponent<BoxCollider2D>();
            return item;
        }

        /// <summary>
        /// Counts the colliders overlapping the given one, with no filter.
        /// </summary>
        private static int Overlapping(Collider2D collider) =>
            collider.OverlapCollider(new ContactFilter2D().NoFilter(), new List<Collider2D>());

        [Fact]
        public void GripFactoryGrabsWithAFistAndItsBoxNetAndSpawnerWork()
        {
            World.New();
            var hands = World.Hands();
            var manager = World.Add<GripTrainingFactoryManager>();
            manager.leftHandModelAsset = manager.rightHandModelAsset = World.Model();
            manager.detectLeftHand = manager.detectRightHand = true;
            manager.handLandmarksAnnotation = hands.gameObject;
            manager.palmDettectionsAnnotation = World.Obj("Palm");

            // The duck, tagged Rubber Duck, starts at (0.3, 0.2) with a constant force; the crate
            // has another tag.
            var duck = Item("Duck", "Rubber Duck", new Vector3(0.3f, 0.2f, 0));
            var grip = duck.AddComponent<GripStateBehavior>();
            duck.AddComponent<ConstantForce2D>();
            grip.soundEffects = World.Add<AudioSource>("Squeak");
            grip.squeak = new AudioClip();
            var crate = Item("Crate", "Box", new Vector3(-0.4f, 0, 0));

            var box = Item("Box", "Untagged", new Vector3(10, 0, 0)).AddComponent<BoxAcceptObject>();
            box.acceptObjectsOfTag = "Rubber Duck";
            box.restartPosition = World.Obj("BoxRestart");
            box.restartPosition.transform.position = new Vector3(10, 5, 0);
            box.soundEffects = World.Add<AudioSource>("Drop");
            box.dropSound = new AudioClip();
            var dropped = Item("Dropped", "Rubber Duck", new Vector3(10.2f, 0, 0));

            var net = Item("Net", "Untagged", new Vector3(20, 0, 0)).AddComponent<SafteyNet>();
            net.restartPosition = World.Obj("NetRestart");
            net.restartPosition.transform.position = new Vector3(20, 5, 0);
            var fallen = Item("Fallen", "Untagged", new Vector3(20.3f, 0, 0));

            var spawner = Item("Spawner", "Untagged", new Vector3(30, 0, 0)).AddComponent<ObjectSpawningFactory>();
            spawner.prefab = Item("Prefab", "Untagged", new Vector3(100, 0, 0));
            spawner.spawnHere = spawner.transform;
            World.Play();

            // Okay grips nothing: the duck stays put and no squeak plays; gestures 7 and 8 don't
            // grip either.
            hands.Draw((true, World.Hand(Vector3.zero, (1, new Vector3(-100, 0, 0)))));
            World.Run(0.1f);
            Assert.Equal(new Vector3(0.3f, 0.2f, 0), duck.transform.position);
            Assert.Equal(0, grip.soundEffects.PlayCount);
            hands.Draw((true, Little(-100, 0)), (false, Little(0, -100)));
            World.Frame();
            Assert.False(grip.isBeingGripped);

            // A left fist based at the origin grabs the duck: it moves to the origin, is marked
            // gripped, loses its constant force and gets the squeak clip, played within 0.1 s; the
            // crate stays.
            hands.Draw((true, Fist));
            World.Frame();
            Assert.Equal(Vector3.zero, duck.transform.position);
            Assert.True(grip.isBeingGripped);
            Assert.False(duck.GetComponent<ConstantForce2D>().enabled);
            Assert.Same(grip.squeak, grip.soundEffects.clip);
            Assert.Equal(new Vector3(-0.4f, 0, 0), crate.transform.position);
            World.Run(0.1f);
            Assert.Equal(1, grip.soundEffects.PlayCount);

            // With no further input, the box has sent the overlapping Rubber Duck to (10, 5) with
            // the drop sound, and the net any overlapping object to (20, 5).
            Assert.Equal(new Vector3(10, 5, 0), dropped.transform.position);
            Assert.Same(box.dropSound, box.soundEffects.clip);
            Assert.True(box.soundEffects.isPlaying);
            Assert.Equal(new Vector3(20, 5, 0), fallen.transform.position);
            // One object overlaps the spawner, while the prefab itself stays at (100, 0).
            Assert.Equal(1, Overlapping(spawner.GetComponent<Collider2D>()));
            Assert.Equal(new Vector3(100, 0, 0), spawner.prefab.transform.position);

            manager.Home();
            Assert.Equal("ModuleSelectionOverview", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void TrainingDataCollectionWritesHeaderAndLabelledRows()
        {
            // A fresh temp folder stands as Application.dataPath; finally restores path and
            // culture and deletes the folder even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "gestures-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string dataPath = Application.dataPath;
            var culture = CultureInfo.CurrentCulture;
            try
            {
                World.New();
                Application.dataPath = folder;
                var hands = World.Hands();
                var collection = World.Add<TrainingDataCollection>();
                collection.handLandmarksAnnotation = hands.gameObject;
                collection.countdownTimer = World.Add<TextMeshProUGUI>("Timer");
                collection.instructionText = World.Add<TextMeshProUGUI>("Instruction");
                collection.gestures = new[] { new Sprite(), new Sprite() };
                collection.instructionalImage = World.Add<Image>("Instructional").gameObject;
                var right = World.Add<TrainingDataCollection>("Right");
                right.rightHandDataCollection = true;
                right.handLandmarksAnnotation = hands.gameObject;
                right.countdownTimer = collection.countdownTimer;
                right.instructionText = World.Add<TextMeshProUGUI>("RightInstruction");
                right.gestures = collection.gestures;
                right.instructionalImage = World.Add<Image>("RightImage").gameObject;
                World.Play();

                // The header is y followed by f1 to f40, two values for each of 20 landmarks.
                string header = "y," + string.Join(",", Enumerable.Range(1, 40).Select(i => "f" + i)) + "\n";
                World.Frame();
                Assert.Equal(header, File.ReadAllText(Path.Combine(folder, "LeftHandGestures.csv")));
                Assert.Equal(header, File.ReadAllText(Path.Combine(folder, "RightHandGestures.csv")));

                // German culture writes decimal commas, yet the expected row formats i/4
                // invariantly, so the file must use points.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Landmark i sits at (-i/4, -2i), so the written values i/4 and 2i are the offsets
                // with the sign turned.
                var open = Enumerable.Range(1, 20).Select(i => (i, new Vector3(-i / 4f, -2 * i, 0))).ToArray();
                hands.Draw((true, World.Hand(Vector3.zero, open)));
                // At 5.1 s gesture 0 is recording; by 10.3 s that has ended and the second gesture
                // is shown for the next countdown.
                World.Run(5.1f);
                Assert.Equal("Recording gesture", collection.instructionText.text);
                var image = collection.instructionalImage.GetComponent<Image>();
                Assert.Same(collection.gestures[0], image.sprite);
                World.Run(5.2f);
                Assert.Equal("Get ready to record", collection.instructionText.text);
                Assert.Same(collection.gestures[1], image.sprite);

                string row = "0," + string.Join(",", Enumerable.Range(1, 20).SelectMany(i => new[] { (i / 4f).ToString(CultureInfo.InvariantCulture), (2 * i).ToString() }));
                var lines = File.ReadAllLines(Path.Combine(folder, "LeftHandGestures.csv"));
                Assert.Equal(header.TrimEnd('\n'), lines[0]);
                // About 5 s of recording at one row per 0.02 s frame gives about 250 rows, each
                // labelled 0 with the same values.
                Assert.InRange(lines.Length - 1, 240, 260);
                Assert.All(lines.Skip(1), line => Assert.Equal(row, line));
            }
            finally
            {
                Application.dataPath = dataPath;
                CultureInfo.CurrentCulture = culture;
                Directory.Delete(folder, true);
            }
        }
    }
}
