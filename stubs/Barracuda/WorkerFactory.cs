// Stand-in for Unity Barracuda's WorkerFactory: every worker runs on ONNX Runtime's CPU provider.
namespace Unity.Barracuda
{
    public static class WorkerFactory
    {
        public enum Type
        {
            Auto,
        }

        public static IWorker CreateWorker(Type type, Model model) => new OnnxWorker(model.onnxBytes);
    }
}
