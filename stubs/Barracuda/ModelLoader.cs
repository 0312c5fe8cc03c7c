// Stand-in for Unity Barracuda's ModelLoader: reads the ONNX output names with ONNX Runtime.
using System.Collections.Generic;
using Microsoft.ML.OnnxRuntime;

namespace Unity.Barracuda
{
    public static class ModelLoader
    {
        public static Model Load(NNModel asset)
        {
            using var session = new InferenceSession(asset.modelData);
            return new Model
            {
                outputs = new List<string>(session.OutputNames),
                onnxBytes = asset.modelData,
            };
        }
    }
}
