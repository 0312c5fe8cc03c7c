/*
 * Loads a Barracuda model from leftHandModelAsset at Start and classifies 40 landmark values per
 * Predict call. The result is the index of the highest value in the model's last output layer.
 * Update runs a prediction every frame, and count is displayed through UpdateCountText.
 */
using TMPro;
using UnityEngine;
using Unity.Barracuda;
using Debug = UnityEngine.Debug;

public class GripCount_Controller : MonoBehaviour
{
    public NNModel leftHandModelAsset;
    public NNModel rightHandModelAsset;
    private Model runtimeModel;
    public TMP_Text currentGestureText;
    
    private IWorker worker;
    private string outputLayerName;

    [SerializeField]
    private int count;

    [SerializeField]
    private TextMeshProUGUI countText;

    void Start()
    {
        runtimeModel = ModelLoader.Load(leftHandModelAsset);
        worker = WorkerFactory.CreateWorker(WorkerFactory.Type.Auto, runtimeModel);
        // Predict reads this layer: the last entry of the model's outputs.
        outputLayerName = runtimeModel.outputs[runtimeModel.outputs.Count - 1];
        count = 0;
        UpdateCountText();
    }

    void Update()
    {
        Predict(new float[1,50]);
        
    }


    /// <param name="leftHandPositions">Left hand landmark values; the first 40 values of the first row are used</param>
    /// <returns>The predicted gesture</returns>
    public int Predict(float[,] leftHandPositions)
    {
        // Create an input tensor from the landmark data
        using var inputTensor = new Tensor(1, 40, "");
        // Reads row 0, columns 0 to 39; an input with fewer than 40 columns throws, and extra
        // columns are ignored.
        for (int i = 0; i < 40; i++)
        {
            inputTensor[0, i] = leftHandPositions[0, i];
        }
        // Execute the model with the input tensor
        worker.Execute(inputTensor);

        // PeekOutput returns the worker's own output tensor, so it is read here but not disposed.
        return ArgMax_Helper(worker.PeekOutput(outputLayerName).ToReadOnlyArray());
    }

    private static int ArgMax_Helper(float[] array)
    {
        // Returns the first index of the strict maximum: [0.1, 0.7, 0.7] gives 1, and an empty
        // array gives -1.
        int maxIndex = -1;
        float maxValue = float.MinValue;

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] > maxValue)
            {
                maxValue = array[i];
                maxIndex = i;
            }
        }

        return maxIndex;
    }

    private void IncrementCount()
    {
        count++;
        UpdateCountText();
    }


    private void UpdateCountText()
    {
        countText.text = count.ToString();
    }
}
