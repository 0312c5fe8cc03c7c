// Stand-in for Unity Barracuda's Model: the loaded network's ONNX bytes and output names.
using System.Collections.Generic;

namespace Unity.Barracuda
{
    public class Model
    {
        public List<string> outputs = new List<string>();

        internal byte[] onnxBytes;
    }
}
