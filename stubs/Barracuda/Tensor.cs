// Stand-in for Unity Barracuda's Tensor: a [batch, channels] block of floats, row-major.
using System;

namespace Unity.Barracuda
{
    public class Tensor : IDisposable
    {
        internal readonly int batch;
        internal readonly int channels;
        private readonly float[] _data;

        public Tensor(int batch, int channels) : this(batch, channels, "") { }

        public Tensor(int batch, int channels, string name)
        {
            this.batch = batch;
            this.channels = channels;
            _data = new float[batch * channels];
        }

        internal Tensor(int batch, int channels, float[] data) : this(batch, channels)
        {
            Array.Copy(data, _data, _data.Length);
        }

        public float this[int b, int c]
        {
            get => _data[b * channels + c];
            set => _data[b * channels + c] = value;
        }

        public float[] ToReadOnlyArray() => (float[])_data.Clone();

        /// <summary>
        /// Dispose does nothing in this stub, unlike Barracuda, whose Tensor frees its data on
        /// Dispose.
        /// </summary>
        public void Dispose() { }
    }
}
