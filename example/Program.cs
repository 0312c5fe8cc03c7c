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

var root = new GameObject("Canvas", typeof(RectTransform));
root.SetActive(false);
GameObject Make(string name)
{
    var go = new GameObject(name, typeof(RectTransform));
    go.transform.SetParent(root.transform, false);
    return go;
}
T Add<T>(string name) where T : Component => Make(name).AddComponent<T>();

var module = Add<TherapyModule1>("GameManager");
module.bounceSphere = Make("BounceSphere");
module.bounceSphere.AddComponent<Rigidbody2D>();
module.bounceSphere.AddComponent<CircleCollider2D>().radius = 50;
module.bounceSphere.AddComponent<RawImage>();
module.speedSlider = Make("SpeedSlider");
module.speedSlider.AddComponent<Slider>().value = 200;
module.bounceSphere.SetActive(false);
module.sizeSlider = Make("SizeSlider");
module.sizeSlider.AddComponent<Slider>().value = 1;
module.solution = Make("Solution");
module.solution.SetActive(false);
module.timeInputField = Add<TMP_InputField>("MinutesField");
module.timeInputField.text = args.Length > 1 ? args[1] : "1";
module.timer = Add<TextMeshProUGUI>("Timer");
module.scoreText = Add<TextMeshProUGUI>("Score");
module.backButton = Add<Button>("BackButton");
bool ended = false;
module.backButton.onClick.AddListener(() => { module.StopGame(); ended = true; });
var hands = Add<MultiHandLandmarkListAnnotation>("HandLandmarks");
hands.leftLandmarkColor = new Color(1f, 0.56f, 0.04f, 1f);
hands.rightLandmarkColor = new Color(0f, 0.85f, 0.9f, 1f);
module.handLandmarksAnnotation = hands.gameObject;

var countdown = Add<ThreeSecondCountdown>("CountdownPanel");
countdown.countDown = Add<TextMeshProUGUI>("CountdownText");
countdown.gameManager = module.gameObject;
countdown.setTheseToActive = new[] { module.bounceSphere };
countdown.setTheseToInactive = new[] { countdown.gameObject };
root.SetActive(true);

countdown.BeginCountdown();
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
