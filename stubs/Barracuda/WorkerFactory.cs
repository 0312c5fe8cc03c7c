// Stand-in for Unity Barracuda's WorkerFactory: every worker runs on ONNX Runtime's CPU provider.
using System;

namespace Unity.Barracuda
{
    public static class WorkerFactory
    {
        public enum Type
        {
            Auto,
        }

        public static IWorker CreateWorker(Type type, Model model)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            return new OnnxWorker(model.onnxBytes);
        }
    }
}
