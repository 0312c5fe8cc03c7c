// The host's part for one Therapy Module 1 session: builds the scene from the project's classes,
// starts it through its countdown, and feeds the hand tracker stand-in from a landmarks file.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using _Scripts;
using Mediapipe.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <landmarks file> [minutes]");
    return 2;
}
var frames = File.ReadAllLines(args[0]).Where(l => l.Trim().Length > 0).Select(ParseHand).ToArray();
Console.SetOut(TextWriter.Null);
var output = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };

var root = new GameObject("Root", typeof(RectTransform));
root.SetActive(false);
GameObject Make(string name, GameObject parent = null, bool active = true)
{
    var go = new GameObject(name, typeof(RectTransform));
    go.transform.SetParent((parent ?? root).transform, false);
    go.SetActive(active);
    return go;
}
T Add<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();

// Therapy Module 1's scene: the game manager, the bouncing sphere and the hand annotation on one
// canvas, a menu with the sliders, the minutes field and the start button, a game panel with
// timer, score and back button (whose click stops the game), and the countdown.
var canvas = Make("Canvas");
var menu = Make("Menu", canvas);
var hud = Make("GamePanel", canvas, false);
var module = Add<TherapyModule1>("GameManager");
module.bounceSphere = Add<RawImage>("BounceSphere", canvas).gameObject;
module.bounceSphere.AddComponent<Rigidbody2D>();
module.bounceSphere.AddComponent<CircleCollider2D>().radius = 50;
module.speedSlider = Add<Slider>("SpeedSlider", menu).gameObject;
module.speedSlider.GetComponent<Slider>().value = 20;
module.sizeSlider = Add<Slider>("SizeSlider", menu).gameObject;
module.sizeSlider.GetComponent<Slider>().value = 1;
module.timeInputField = Add<TMP_InputField>("MinutesField", menu);
module.timeInputField.text = args.Length > 1 ? args[1] : "1";
module.timer = Add<TextMeshProUGUI>("Timer", hud);
module.scoreText = Add<TextMeshProUGUI>("Score", hud);
module.solution = Make("Solution", canvas, false);
module.backButton = Add<Button>("BackButton", hud);
module.backButton.onClick.AddListener(module.StopGame);
bool ended = false;
module.backButton.onClick.AddListener(() => ended = true);
var hands = Add<MultiHandLandmarkListAnnotation>("HandLandmarks", canvas);
hands.leftLandmarkColor = new Color(1f, 0.56f, 0.04f, 1f);
hands.rightLandmarkColor = new Color(0f, 0.85f, 0.9f, 1f);
module.handLandmarksAnnotation = hands.gameObject;
var countdown = Add<ThreeSecondCountdown>("Countdown");
countdown.countDown = Add<TextMeshProUGUI>("CountdownText", countdown.gameObject);
countdown.gameManager = module.gameObject;
countdown.setTheseToInactive = new[] { menu };
countdown.setTheseToActive = new[] { hud };
var start = Add<Button>("StartButton", menu);
start.onClick.AddListener(countdown.BeginCountdown);
root.SetActive(true);

start.onClick.Invoke();
for (int frame = 0; !ended; frame++)
{
    hands.Draw(frames[frame % frames.Length]);
    EngineLoop.Frame();
    if (frame % 50 != 49 || ended) continue;
    output.WriteLine(module.timer.text == "" ? $"{(frame + 1) / 50,4} s  countdown {countdown.countDown.text}"
        : $"{(frame + 1) / 50,4} s  timer {module.timer.text,-5}  score {module.scoreText.text}");
}
output.WriteLine("final score " + module.scoreText.text);
return 0;

static (bool, Vector3[]) ParseHand(string line)
{
    var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var points = parts.Skip(1).Select(p => p.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray())
        .Select(v => new Vector3(v[0], v[1], 0)).ToArray();
    if (points.Length != 21) throw new FormatException("a line needs L or R and 21 x,y pairs: " + line);
    return (parts[0] == "L", points);
}
