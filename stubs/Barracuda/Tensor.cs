// Stand-in for Unity Barracuda's Tensor: a [batch, channels] block of floats, row-major.
using System;

namespace Unity.Barracuda
{
    public class Tensor : IDisposable
    {
        internal readonly int batch;
        internal readonly int channels;
        internal readonly string name;
        private float[] _data;

        public Tensor(int batch, int channels) : this(batch, channels, "") { }

        public Tensor(int batch, int channels, string name)
        {
            if (batch < 0) throw new ArgumentOutOfRangeException(nameof(batch));
            if (channels < 0) throw new ArgumentOutOfRangeException(nameof(channels));
            this.batch = batch;
            this.channels = channels;
            this.name = name;
            _data = new float[batch * channels];
        }

        internal Tensor(int batch, int channels, float[] data, string name) : this(batch, channels, name)
        {
            Array.Copy(data, _data, Math.Min(data.Length, _data.Length));
        }

        public float this[int b, int c]
        {
            get => Data[Index(b, c)];
            set => Data[Index(b, c)] = value;
        }

        public float[] ToReadOnlyArray() => (float[])Data.Clone();

        public void Dispose()
        {
            _data = null;
        }

        private float[] Data => _data ?? throw new ObjectDisposedException(nameof(Tensor));

        private int Index(int b, int c)
        {
            if ((uint)b >= (uint)batch) throw new IndexOutOfRangeException($"batch index {b} outside 0..{batch - 1}");
            if ((uint)c >= (uint)channels) throw new IndexOutOfRangeException($"channel index {c} outside 0..{channels - 1}");
            return b * channels + c;
        }
    }
}
