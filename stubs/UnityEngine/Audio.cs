// Stand-in for UnityEngine.AudioSource and AudioClip: what would sound is kept readable.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play started the sound (stand-in only, for a host to read).</summary>
        public int PlayCount { get; private set; }

        /// <summary>Plays only while the source is active and enabled.</summary>
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            isPlaying = true;
            PlayCount++;
        }

        /// <summary>A disabled or deactivated source stops sounding, as in the engine.</summary>
        private void OnDisable() => isPlaying = false;
    }
}
