using System;
using Mediapipe.Unity;
using TMPro;
using Unity.Barracuda;
using UnityEngine;

namespace _Scripts
{
/// <summary>
/// Reads the landmark positions of one tracked hand each frame, runs a Barracuda classifier on
/// them, and shows the gesture name.
/// </summary>
public class GesturePrediction : MonoBehaviour
{
    /// <summary>
    /// Attach your trained Barracuda models for the left and right hand here. Each takes a (1, 40)
    /// input tensor of landmark offsets and outputs one score per gesture in the list below.
    /// </summary>
    public NNModel leftHandModelAsset;
    public NNModel rightHandModelAsset;
    public bool detectLeftHand;
    public bool detectRightHand;
    private Model _runtimeModel;
    private IWorker _worker;
    private IWorker _rightWorker;
    /// <summary>
    /// The order must match the model's output indices, because ArgMax indexes into this array.
    /// </summary>
    private readonly string[] _gestures = new[]
        {"Fistbump", "Okay", "Thumbs Up", "Thumbs Down", "Itallian", "Tiny", "Fingers Crossed", "Rad Dawg",
            "Looser", "Pistol", "F&#@ U", "Vulcan", "Call Me", "Whats up brothers", "BLM", "Palm Out", "Peace"
        };

    public TMP_Text currentGestureText;
    private string _outputLayerName;
    private string _rightOutputLayerName;
    public GameObject handLandmarksAnnotation;
    public GameObject palmDettectionsAnnotation;

    private static bool CompareColors(Color color1, Color color2)
    {
        return color1.r == color2.r && color1.g == color2.g && color1.b == color2.b && color1.a == color2.a;
    }
    void Start()
    {
        
        // Each enabled hand gets its own worker: _worker for the left, _rightWorker for the right.
        if (detectLeftHand)
        {
            _runtimeModel = ModelLoader.Load(leftHandModelAsset);
            _worker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, _runtimeModel);
            // The last listed output is taken as the score layer.
            _outputLayerName = _runtimeModel.outputs[_runtimeModel.outputs.Count - 1];

        }

        if (detectRightHand)
        {
            _runtimeModel = ModelLoader.Load(rightHandModelAsset);
            _rightWorker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, _runtimeModel);
            _rightOutputLayerName = _runtimeModel.outputs[_runtimeModel.outputs.Count - 1];
        }


    }
    
    /// <summary>
    /// Runs the left model, or the right one when rightHand is set, on the first 40 landmark
    /// offsets and returns the index of the gesture with the highest score.
    /// </summary>
    
    public int Predict(float[,] handPositions, bool rightHand = false)
    {
        // Only the first 40 values are read. The rest of the caller's 50-wide array is ignored.
        using (var inputX = new Tensor(1, 40))
        {
            for (var i = 0; i < 40; i++)
            {
                inputX[0, i] = handPositions[0, i];
            }
           
            var worker = rightHand ? _rightWorker : _worker;
            worker.Execute(inputX); // Execute the model with the input
            var prediction = worker.PeekOutput(rightHand ? _rightOutputLayerName : _outputLayerName); // Get the model's prediction i.e. the probabilities for each class
            return ArgMax(prediction.ToReadOnlyArray()); // Return the index of the class with the highest probability
        }
    }
    private int ArgMax(float[] array)
    {
        // -1 is returned only for an empty array, and that would throw when used as an index into
        // _gestures.
        int maxIndex = -1;
        float maxValue = float.MinValue;
        for (int i = 0; i < array.Length; i++)
        {
            // This uses a strict greater-than, so on equal scores the lowest index wins.
            if (array[i] > maxValue)
            {
                maxValue = array[i];
                maxIndex = i;
            }
        }
        return maxIndex;
    }

    public void OnDestroy()
    {
        // The workers hold native resources, so they must be disposed. The null checks cover a
        // hand that was not enabled.
        _worker?.Dispose();
        _rightWorker?.Dispose();
    }
    void Update()
    {
        try
        {
            // The hand is chosen by the colour of the first landmark point. Only annotation tree 0
            // is read here.
            if (CompareColors(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                        .transform.GetChild(0).GetComponent<PointAnnotation>()._color,
                    new Color(1f, 0.56f, 0.04f, 1f)) &&
                handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0)
                    .gameObject.activeInHierarchy && detectLeftHand)
            {
                // Landmarks 1 to 20 give 20 x/y pairs, the 40 values measured from landmark 0
                // that the model takes.
                var tensor = new float[1, 50];
                var index = 0;
                for (int i = 1; i < 21; i++)
                {
                    tensor[0, index++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                        .GetChild(0).transform.GetChild(0).transform.position.x -
                                         handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                                             .GetChild(0).transform.GetChild(i).transform.position.x;
                    tensor[0, index++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                        .GetChild(0).transform.GetChild(0).transform.position.y -
                                         handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                                             .GetChild(0).transform.GetChild(i).transform.position.y;
                }
                Debug.Log(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                    .transform.GetChild(0));
                Debug.Log("Prediction: " + Predict(tensor));
                currentGestureText.text = _gestures[Predict(tensor)];


            }
        }
        catch (Exception e)
        {
            // Exceptions such as a missing child while no hand is tracked are logged rather than
            // thrown, so Update keeps running every frame.
            Debug.Log(e);
        }

        try
        {
            // This is the same feature extraction as above, selected by the right-hand colour and
            // the detectRightHand flag.
            if (CompareColors(
                    handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform
                        .GetChild(0).GetComponent<PointAnnotation>()._color,
                    new Color(0f, 0.85f, 0.90f, 1f)) &&
                handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0).transform.GetChild(0)
                    .gameObject.activeInHierarchy && detectRightHand)
            {
                var tensor = new float[1, 50];
                var index = 0;
                for (int i = 1; i < 21; i++)
                {
                    tensor[0, index++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                        .GetChild(0).transform.GetChild(0).transform.position.x -
                                         handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                                             .GetChild(0).transform.GetChild(i).transform.position.x;
                    tensor[0, index++] = handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                        .GetChild(0).transform.GetChild(0).transform.position.y -
                                         handLandmarksAnnotation.transform.GetChild(0).gameObject.transform
                                             .GetChild(0).transform.GetChild(i).transform.position.y;
                }
                Debug.Log(handLandmarksAnnotation.transform.GetChild(0).gameObject.transform.GetChild(0)
                    .transform.GetChild(0));
                Debug.Log("Prediction: " + Predict(tensor, true));
                currentGestureText.text = _gestures[Predict(tensor, true)];


            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }
    }
}
