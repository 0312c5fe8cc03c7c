// Stand-in for Unity Barracuda's NNModel asset: holds ONNX bytes.
namespace Unity.Barracuda
{
    public class NNModel : UnityEngine.ScriptableObject
    {
        public byte[] modelData;
    }
}
