// Stand-in for the MediaPipe Unity plugin's ImageSource base and ResolutionStruct.
using System.Collections;
using UnityEngine;

namespace Mediapipe.Unity
{
    [System.Serializable]
    public struct ResolutionStruct
    {
        public int width;
        public int height;
        public double frameRate;

        public ResolutionStruct(int width, int height, double frameRate)
        {
            this.width = width;
            this.height = height;
            this.frameRate = frameRate;
        }
    }

    public abstract class ImageSource : MonoBehaviour
    {
        public ResolutionStruct resolution { get; protected set; }
        public int textureWidth => resolution.width;
        public int textureHeight => resolution.height;

        public abstract double frameRate { get; }
        public abstract string sourceName { get; }
        public abstract string[] sourceCandidateNames { get; }
        public abstract ResolutionStruct[] availableResolutions { get; }
        public abstract bool isPrepared { get; }
        public abstract bool isPlaying { get; }
        public abstract void SelectSource(int sourceId);
        public abstract IEnumerator Play();
        public abstract IEnumerator Resume();
        public abstract void Pause();
        public abstract void Stop();
        public abstract Texture GetCurrentTexture();
    }
}
