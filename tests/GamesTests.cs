/*
 * Plays the flying and air-defence games and the pooled spawner through World with simulated hands
 * and 2D colliders. Box makes a tagged object with a BoxCollider2D at a local position. Hand makes
 * a landmark set with landmark 9 at the given point and the others 50 units below it, which
 * hands.Draw presents as left (true) or right (false) hands to components reading
 * handLandmarksAnnotation. Each test wires scene objects into public fields before World.Play,
 * then moves objects onto each other to force contacts and steps frames to check positions,
 * velocities, scores, sprites, logs and the active scene.
 */
using System.Collections.Generic;
using System.Linq;
using _Scripts;
using _Scripts.System_Scripts;
using Landenia_Library.Library_Scripts.Systems_Scripts.ObjectPooling_System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GamesTests
    {
        static GameObject Box(string name, string tag, Vector3 at, Vector2 size, bool trigger = false, GameObject parent = null)
        {
            var go = World.Obj(name, parent);
            go.tag = tag;
            go.transform.localPosition = at;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        static Vector3[] Hand(float x, float y) => World.Hand(new Vector3(x, y - 50, 0), (9, new Vector3(x, y, 0)));

        [Fact]
        public void FlyingGameSteersPlaneRestartsRoundsAndScores()
        {
            World.New();
            var hands = World.Hands();
            var manager = World.Add<ModuleOneLevelOneGameManager>("GameManager");
            var plane = Box("Plane", "Plane", new Vector3(-600, -650, 0), new Vector2(100, 50));
            plane.AddComponent<Rigidbody2D>();
            // Each bird gets a start x, a leftward speed and the manager object;
            // increaseSpeedScalar 50 accounts for the 300 to 301 speed-up after one 0.02 s frame
            // (50 × 0.02 = 1).
            GameObject Bird(string name, float x, float speed)
            {
                var bird = Box(name, "Untagged", new Vector3(x, 0, 0), new Vector2(100, 100), true);
                bird.AddComponent<Rigidbody2D>();
                var behavior = bird.AddComponent<BirdBehavior>();
                behavior.speed = speed;
                behavior.increaseSpeedScalar = 50;
                behavior.gameManager = manager.gameObject;
                return bird;
            }
            var bird1 = Bird("Bird1", 1200, 300);
            var bird2 = Bird("Bird2", 1600, 400);
            Box("LeftBorder", "WorldBorder", new Vector3(-1000, 0, 0), new Vector2(10, 3000));
            var ground = Box("Ground", "Untagged", new Vector3(0, -2000, 0), new Vector2(3000, 100), true);
            ground.AddComponent<PlaneCollisionWithGround>().gameManager = manager.gameObject;
            var grass = World.Obj("Grass");
            grass.transform.localPosition = new Vector3(0, -1500, 0);
            var grassBody = grass.AddComponent<Rigidbody2D>();
            grass.AddComponent<MovingGrass>().bird = bird1;
            var score = World.Add<TextMeshProUGUI>("Score");
            var counter = score.gameObject.AddComponent<IncreaseScoreOverTime>();
            counter.scoreText = score;
            manager.handLandmarksAnnotation = hands.gameObject;
            manager.bird1 = bird1;
            manager.bird2 = bird2;
            manager.homeScreen = World.Obj("HomeScreen");
            manager.solution = World.Obj("Solution");
            manager.solution.SetActive(false);
            manager.score = score;
            manager.plane = plane;
            World.Play();
            // Birds are placed and checked through RectTransform.anchoredPosition, the plane
            // through its transform position.
            float PlaneY() => plane.transform.position.y;
            Vector2 At(GameObject o) => o.GetComponent<RectTransform>().anchoredPosition;
            Vector2 Velocity(GameObject o) => o.GetComponent<Rigidbody2D>().velocity;

            // Either hand steers the plane's height from landmark 9, until its toggle turns it off.
            hands.Draw((true, Hand(0, -700)));
            World.Frame();
            // The plane keeps x -600 and takes landmark 9's y directly.
            Assert.Equal((-600f, -700f), (plane.transform.position.x, PlaneY()));
            hands.Draw((false, Hand(0, -750)));
            World.Frame();
            Assert.Equal(-750f, PlaneY());
            // With the left hand toggled off a left draw leaves the plane at -750, and with both
            // hands drawn only the right's -720 counts; toggling the right hand as well freezes
            // the plane.
            manager.ChangeLeftHandState();
            hands.Draw((true, Hand(0, -800)));
            World.Frame();
            Assert.Equal(-750f, PlaneY());
            hands.Draw((true, Hand(0, -800)), (false, Hand(0, -720)));
            World.Frame();
            Assert.Equal(-720f, PlaneY());
            manager.ChangeRightHandState();
            hands.Draw((false, Hand(0, -780)));
            World.Frame();
            Assert.Equal(-720f, PlaneY());
            hands.Draw();

            // No hands are drawn from here on, so the round starts unsteered.
            manager.StartNewGame();
            Assert.True(manager.solution.activeSelf);
            Assert.False(manager.homeScreen.activeSelf);
            // StartNewGame puts the birds back at x 1200 and 1600 with a y in range, sets their
            // velocities to minus their speeds and resets the score.
            Assert.Equal(1200f, At(bird1).x);
            Assert.InRange(At(bird1).y, -500f, 600f);
            Assert.Equal(1600f, At(bird2).x);
            Assert.Equal((new Vector2(-300, 0), new Vector2(-400, 0)), (Velocity(bird1), Velocity(bird2)));
            Assert.Equal(("0", 0f), (score.text, counter.score));

            // The bird speeds up leftwards; the grass takes the bird's velocity.
            World.Frame();
            // The grass copies bird1's velocity.
            Assert.Equal(new Vector2(-300, 0), grassBody.velocity);
            Assert.Equal(-301f, Velocity(bird1).x, 3);
            // About a second more of frames makes the score text read 10.
            World.Run(1);
            Assert.Equal("10", score.text);

            // At the border the bird goes back to x 1200.
            float last = At(bird1).x;
            // Frames are stepped until bird1's x stops decreasing, at most 500; last holds the x
            // before the jump, which must lie left of -800, near the border at -1000.
            for (int i = 0; i < 500 && At(bird1).x <= last; i++)
            {
                last = At(bird1).x;
                World.Frame();
            }
            Assert.True(last < -800);
            Assert.Equal(1200f, At(bird1).x);
            Assert.InRange(At(bird1).y, -500f, 500f);

            // Past -4000 the grass jumps to -100.
            grass.transform.position = new Vector3(-3999, -1500, 0);
            // One frame of leftward velocity carries the grass below -4000; the next frame sets x
            // to -100 and moves it by velocity × 0.02, which the expected x includes, while y
            // stays -1500.
            World.Frame();
            Assert.True(grass.transform.position.x < -4000);
            World.Frame();
            Assert.Equal(-100f + grassBody.velocity.x * 0.02f, grass.transform.position.x, 2);
            Assert.Equal(-1500f, grass.transform.position.y);

            // Meeting a bird, or the ground, restarts the round.
            World.Run(0.2f);
            Assert.NotEqual("0", score.text);
            // Putting the plane on bird2's trigger ends the round at once: both birds return to
            // their start x and the score text to "0".
            plane.transform.position = bird2.transform.position;
            World.Frame();
            Assert.Equal((1200f, 1600f, "0"), (At(bird1).x, At(bird2).x, score.text));
            // Clear of the birds, bird2 moves left again within 0.2 s, so the ground check below
            // shows a real reset to 1600.
            plane.transform.position = new Vector3(-600, -720, 0);
            World.Run(0.2f);
            Assert.True(At(bird2).x < 1600);
            plane.transform.position = ground.transform.position;
            World.Frame();
            Assert.Equal((1600f, "0"), (At(bird2).x, score.text));

            manager.Home();
            Assert.Equal("ModuleSelectionOverview", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AirDefenceShipCannonProjectilesAndBombs()
        {
            World.New();
            var canvas = World.Obj("Main Canvas");
            var hands = World.Hands(canvas);
            // Templates live under an inactive parent so they don't act in the scene; the bombs
            // and projectiles found later are copies with the same names.
            var prefabs = World.Obj("Prefabs");
            prefabs.SetActive(false);
            // The bomb template is a 4 × 4 trigger falling at 100 units/s; the projectile template
            // below is a radius-3 trigger circle whose hit sprite and sound are checked later.
            var bombPrefab = Box("UFOBomb", "Untagged", Vector3.zero, new Vector2(4, 4), true, prefabs);
            bombPrefab.AddComponent<Rigidbody2D>().velocity = new Vector2(0, -100);
            bombPrefab.AddComponent<UFOBombBehavior>();
            var shotPrefab = World.Obj("Projectile", prefabs);
            shotPrefab.tag = "AirDeffenceProjectile";
            shotPrefab.AddComponent<Image>();
            shotPrefab.AddComponent<Rigidbody2D>();
            var round = shotPrefab.AddComponent<CircleCollider2D>();
            round.radius = 3;
            round.isTrigger = true;
            var hitImage = new Sprite();
            var shotBehavior = shotPrefab.AddComponent<AirDeffenseProjectile>();
            shotBehavior.destructionImage = hitImage;
            shotBehavior.ufoHit = shotPrefab.AddComponent<AudioSource>();

            // The ship is a 40 × 40 square polygon centred on its origin; bomb interval 0.45 s and
            // speed 5 are its settings until StartNewGame.
            var ship = World.Obj("UFO", canvas);
            ship.tag = "UFO";
            var shipImage = ship.AddComponent<Image>();
            var shipBody = ship.AddComponent<Rigidbody2D>();
            var shipCollider = ship.AddComponent<PolygonCollider2D>();
            shipCollider.points = new[] { new Vector2(-20, -20), new Vector2(20, -20), new Vector2(20, 20), new Vector2(-20, 20) };
            var jet = ship.AddComponent<EnemyJetController>();
            var wreck = new Sprite();
            jet.destructionImage = wreck;
            jet.ufoImage = new Sprite();
            jet.destructionSound = ship.AddComponent<AudioSource>();
            jet.ufoBomb = bombPrefab;
            jet.speedOfBombing = 0.45f;
            jet.speedOfUFO = 5;

            // The cannon sits at (-500, -300) under the same canvas as the hands and fires every
            // 0.7 s.
            var cannon = World.Add<AirDeffenceArtilleryBehavior>("Cannon", canvas);
            cannon.transform.localPosition = new Vector3(-500, -300, 0);
            cannon.handLandmarksAnnotation = hands.gameObject;
            cannon.projectile = shotPrefab;
            cannon.speed = 0.7f;
            var building1 = Box("Building1", "Building", new Vector3(-300, -400, 0), new Vector2(40, 40), false, canvas);
            var building2 = Box("Building2", "Building", new Vector3(300, -400, 0), new Vector2(40, 40), false, canvas);
            var terrain = Box("Terrain", "Terrain", new Vector3(0, -600, 0), new Vector2(2000, 20), false, canvas);
            var border = Box("TopBorder", "WorldBorder", new Vector3(0, 600, 0), new Vector2(2000, 20), false, canvas);
            var manager = World.Add<ModuleThreeGameManager>("GameManager");
            manager.buildings = new[] { building1, building2 };
            manager.ufo1 = ship;
            manager.backgroundMusic = manager.gameObject.AddComponent<AudioSource>();
            World.Play();
            // Only direct children are searched: bombs are parented to the ship, projectiles to
            // the canvas.
            List<GameObject> Kids(GameObject parent, string name) =>
                parent.transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.name == name).ToList();
            Vector2 Velocity(GameObject o) => o.GetComponent<Rigidbody2D>().velocity;
            // Steps up to 100 frames until at least count projectiles exist and returns the
            // simulated time then.
            float ShotAt(int count)
            {
                for (int i = 0; i < 100 && Kids(canvas, "Projectile").Count < count; i++) World.Frame();
                return Time.time;
            }

            // The ship moves, and turns back at each bound.
            World.Frame();
            // One frame moves the ship 0.6 along both axes, 30 units/s each way at 0.02 s per
            // frame.
            Assert.Equal(0.6f, ship.transform.position.x, 4);
            Assert.Equal(0.6f, ship.transform.position.y, 4);
            // At x 100 or -100 the horizontal velocity turns back toward the centre; at y 60 it
            // turns down and at y -40 up.
            foreach (var (at, x, y) in new[] { (new Vector3(100, 0, 0), -1, 0), (new Vector3(-100, 0, 0), 1, 0), (new Vector3(0, 60, 0), 0, -1), (new Vector3(0, -40, 0), 0, 1) })
            {
                ship.transform.position = at;
                World.Frame();
                if (x != 0) Assert.Equal(x, System.Math.Sign(shipBody.velocity.x));
                if (y != 0) Assert.Equal(y, System.Math.Sign(shipBody.velocity.y));
            }
            ship.transform.position = Vector3.zero;

            // A bomb is dropped under the ship every speedOfBombing seconds (23 steps of 0.02 > 0.45).
            World.Run(0.36f);
            // 0.36 s and later 0.44 s of steps stay short of the interval; the single frame after
            // each adds one bomb, straight below the ship's origin.
            Assert.Empty(Kids(ship, "UFOBomb"));
            World.Frame();
            var bomb = Assert.Single(Kids(ship, "UFOBomb"));
            Assert.Equal(0f, bomb.transform.localPosition.x);
            Assert.Equal(-2f, bomb.transform.localPosition.y, 3);
            World.Run(0.44f);
            Assert.Single(Kids(ship, "UFOBomb"));
            World.Frame();
            Assert.Equal(2, Kids(ship, "UFOBomb").Count);

            // The cannon waits for a hand, then turns to landmark 9 and fires every `speed` seconds.
            Assert.Empty(Kids(canvas, "Projectile"));
            hands.Draw((true, Hand(-200, 0)));
            World.Frame();
            // From the cannon at (-500, -300), landmark 9 at (-200, 0) lies 300 right and 300 up,
            // giving 45° and a projectile velocity of (100, 100).
            Assert.Equal(45f, cannon.transform.rotation.eulerAngles.z, 3);
            float first = ShotAt(1);
            var a = Assert.Single(Kids(canvas, "Projectile"));
            Assert.Equal(100f, Velocity(a).x, 2);
            Assert.Equal(100f, Velocity(a).y, 2);
            hands.Draw((false, Hand(-800, 0)));
            World.Frame();
            // A right hand at (-800, 0) lies 300 left and 300 up, giving 135° and velocity (-100,
            // 100); the second shot comes about 0.7 s after the first.
            Assert.Equal(135f, cannon.transform.rotation.eulerAngles.z, 3);
            Assert.InRange(ShotAt(2) - first, 0.68f, 0.72f);
            var b = Kids(canvas, "Projectile")[1];
            Assert.Equal(-100f, Velocity(b).x, 2);
            Assert.Equal(100f, Velocity(b).y, 2);

            // Projectiles pass buildings and each other, are gone at the border, and hit the ship.
            a.transform.position = building1.transform.position;
            // A projectile on a building or another projectile keeps its velocity and sprite, and
            // the building stays active.
            World.Frame();
            b.transform.position = a.transform.position;
            World.Frame();
            Assert.True(building1.activeSelf);
            Assert.Equal(100f, Velocity(a).x, 2);
            Assert.Equal(-100f, Velocity(b).x, 2);
            Assert.Null(a.GetComponent<Image>().overrideSprite ?? b.GetComponent<Image>().overrideSprite);
            // At the border the projectile is destroyed, which Assert.False reads through the
            // object's bool conversion, while the border stays.
            a.transform.position = border.transform.position;
            World.Frame();
            Assert.False(a);
            Assert.True(border && border.activeSelf);
            // 15 above the ship's centre is inside its 20-unit half-height, so the hit turns the
            // ship red, leaves health at 9, stops the projectile, shows the hit sprite and plays
            // the sound once; the projectile goes between 0.2 s and 0.26 s later.
            b.transform.position = ship.transform.position + new Vector3(0, 15, 0);
            World.Frame();
            Assert.Equal(Color.red, shipImage.color);
            Assert.Equal(9f, jet.health);
            Assert.Equal((new Vector2(0, 0), hitImage, 1), (Velocity(b), b.GetComponent<Image>().overrideSprite, b.GetComponent<AudioSource>().PlayCount));
            World.Run(0.2f);
            Assert.True(b);
            World.Run(0.06f);
            Assert.False(b);

            // Bombs: a building goes inactive, the ground and a projectile take the bomb away.
            var bombs = Kids(ship, "UFOBomb");
            // By now at least four bombs hang under the ship.
            bombs[0].transform.position = building1.transform.position;
            World.Frame();
            Assert.False(building1.activeSelf);
            Assert.False(bombs[0]);
            // With one building left no "Gameover" is logged; after the second building is hit it
            // appears within two frames.
            World.Frame();
            Assert.DoesNotContain("Gameover", World.Log.ToString());
            bombs[1].transform.position = building2.transform.position;
            World.Frame();
            World.Frame();
            Assert.Contains("Gameover", World.Log.ToString());
            // Terrain removes the bomb and stays active; a projectile and a bomb remove each
            // other.
            bombs[2].transform.position = terrain.transform.position;
            World.Frame();
            Assert.False(bombs[2]);
            Assert.True(terrain.activeSelf);
            ShotAt(1);
            var shot = Kids(canvas, "Projectile").Last();
            shot.transform.position = bombs[3].transform.position;
            World.Frame();
            Assert.False(bombs[3] || shot);

            // A new game sets the ship's speeds and the music speeds up.
            Assert.Equal(1f, manager.backgroundMusic.pitch);
            // StartNewGame sets a 3 s bomb interval and speed 20, and within a second the music
            // pitch rises from 1 to 2.
            manager.StartNewGame();
            Assert.Equal((3f, 20f), (jet.speedOfBombing, jet.speedOfUFO));
            World.Run(1);
            Assert.Equal(2f, manager.backgroundMusic.pitch, 3);

            // Below zero health the ship is wrecked, then respawns about 101 steps later.
            jet.health = 0;
            // At health 0 one more hit wrecks the ship: wreck sprite, zero velocity, collider off,
            // destruction sound once. The loop counts frames until the sprite changes back.
            Kids(canvas, "Projectile").Last().transform.position = ship.transform.position + new Vector3(0, 15, 0);
            World.Frame();
            World.Frame();
            Assert.Same(wreck, shipImage.overrideSprite);
            Assert.Equal((new Vector2(0, 0), false, 1), (shipBody.velocity, shipCollider.enabled, jet.destructionSound.PlayCount));
            int steps = 1;
            for (; steps < 200 && shipImage.overrideSprite == wreck; steps++) World.Frame();
            Assert.InRange(steps, 100, 102);
            // On respawn the ship regains its sprite, collider and a non-zero velocity, at an x
            // within ±900.
            Assert.Same(jet.ufoImage, shipImage.overrideSprite);
            Assert.True(shipCollider.enabled);
            Assert.NotEqual(new Vector2(0, 0), shipBody.velocity);
            Assert.InRange(ship.GetComponent<RectTransform>().anchoredPosition.x, -900f, 900f);
        }

        [Fact]
        public void SpawnPointsSpawnFromThePoolEachIntervalUntilStopped()
        {
            World.New();
            var prefabs = World.Obj("Prefabs");
            prefabs.SetActive(false);
            var pool = World.Add<ObjectPooler_Manager>("Pool");
            // The pool keeps five Meteor copies under its own transform; Spawned counts the active
            // ones.
            pool.pools.Add(new ObjectPooler_Manager.Pool { tag = "Meteor", prefab = World.Obj("Meteor", prefabs), size = 5 });
            var slider = World.Add<Slider>("Speed");
            slider.value = 0.5f;
            var spawner = World.Add<SpawnPoints_System>("Spawner");
            spawner.transform.localPosition = new Vector3(100, 50, 0);
            spawner.Set("speedSlider", slider).Set("tag", "Meteor").Set("poolManager", pool).Set("numberOfColumns", 3).Set("spacing", 10f);
            World.Play();
            List<GameObject> Spawned() =>
                pool.transform.Cast<Transform>().Select(t => t.gameObject).Where(o => o.activeSelf).ToList();

            // The slider's 0.5 becomes spawnTimer; Start_Spawning spawns one at once, and the next
            // comes at 0.5 s, not 0.48 s.
            spawner.Start_Spawning();
            Assert.Equal(0.5f, spawner.Get("spawnTimer"));
            Assert.Single(Spawned());
            World.Run(0.48f);
            Assert.Single(Spawned());
            World.Run(0.02f);
            Assert.Equal(2, Spawned().Count);
            // The first toggle pauses, so no spawn comes in the next second; the second resumes,
            // spawning again within 0.5 s.
            spawner.ToggleSpawning();
            World.Run(1);
            Assert.Equal(2, Spawned().Count);
            spawner.ToggleSpawning();
            World.Run(0.5f);
            Assert.Equal(3, Spawned().Count);
            // From (100, 50) with 3 columns and spacing 10, objects land at x 100, 110 or 120.
            foreach (var o in Spawned())
                Assert.Contains(o.transform.position, new[] { new Vector3(100, 50, 0), new Vector3(110, 50, 0), new Vector3(120, 50, 0) });
            spawner.Stop_Spawning();
            World.Run(1);
            Assert.Equal(3, Spawned().Count);
        }
    }
}
