// Stand-in for Unity Barracuda's IWorker: runs a [batch, channels] input through ONNX Runtime.
using System;
using System.Collections.Generic;
using Microsoft.ML.OnnxRuntime;

namespace Unity.Barracuda
{
    public interface IWorker : IDisposable
    {
        void Execute(Tensor input);
        Tensor PeekOutput(string name);
    }

    internal sealed class OnnxWorker : IWorker
    {
        private readonly InferenceSession _session;
        private readonly Dictionary<string, Tensor> _outputs = new Dictionary<string, Tensor>();

        internal OnnxWorker(byte[] onnxBytes)
        {
            _session = new InferenceSession(onnxBytes);
        }

        public void Execute(Tensor input)
        {
            _outputs.Clear();

            float[] data = input.ToReadOnlyArray();
            // The input goes in as a two-dimensional [batch, channels] tensor, whereas Barracuda's
            // tensors also carry height and width.
            using var inputValue = OrtValue.CreateTensorValueFromMemory(
                data, new long[] { input.batch, input.channels });
            var inputs = new Dictionary<string, OrtValue> { [_session.InputNames[0]] = inputValue };

            using var runOptions = new RunOptions();
            using var results = _session.Run(runOptions, inputs, _session.OutputNames);
            for (int k = 0; k < results.Count; k++)
            {
                OrtValue value = results[k];
                long[] shape = value.GetTensorTypeAndShape().Shape;
                int batch = shape.Length > 0 ? (int)shape[0] : 1;
                ReadOnlySpan<float> values = value.GetTensorDataAsSpan<float>();
                int channels = batch == 0 ? 0 : values.Length / batch;
                _outputs[_session.OutputNames[k]] = new Tensor(batch, channels, values.ToArray());
            }
        }

        public Tensor PeekOutput(string name) => _outputs[name];

        public void Dispose() => _session.Dispose();
    }
}
