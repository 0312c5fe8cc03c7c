using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

namespace Mediapipe.Unity
{
    /// <summary>
    /// Represents a static image source.
    /// Provides methods to select an image from available candidates and retrieve the current texture.
    /// </summary>
    public class StaticImageSource : ImageSource
    {
        [SerializeField]
        private Texture[] _availableSources;

        /// <summary>
        /// The first entry is the default resolution applied whenever an image is selected. Here
        /// that is 512 by 512.
        /// </summary>
        [SerializeField]
        private ResolutionStruct[] _defaultAvailableResolutions = {
            new ResolutionStruct(512, 512, 0.0),
            new ResolutionStruct(640, 480, 0.0),
            new ResolutionStruct(1280, 720, 0.0)
        };

        /// <summary>
        /// Set by Play and cleared by Stop, while Pause keeps it. isPrepared depends on it.
        /// </summary>
        private Texture2D _outputTexture;
        private Texture _image;

        private bool _isPlaying;

        /// <summary>
        /// Constructor for initializing available textures and resolutions.
        /// </summary>
        /// <param name="availableSources">Array of available textures.</param>
        /// <param name="defaultAvailableResolutions">Array of predefined resolutions.</param>
        public StaticImageSource(
            Texture[] availableSources, ResolutionStruct[] defaultAvailableResolutions)
        {
            _availableSources = availableSources;
            _defaultAvailableResolutions = defaultAvailableResolutions;
        }

        /// <summary>
        /// Gets or sets the currently selected source image. If no image is selected,
        /// sets it to the first available texture by default.
        /// </summary>
        private Texture image
        {
            get
            {
                // The first read with nothing selected picks the first texture through the setter,
                // so the resolution is reset too. A null or empty list leaves the image null.
                if (_image == null && _availableSources != null && _availableSources.Length > 0)
                {
                    image = _availableSources[0]; // Default to the first available texture
                }
                return _image;
            }
            set
            {
                _image = value;
                // Every selection resets the resolution to the first entry and replaces any
                // resolution chosen before.
                resolution = GetDefaultResolution();
            }
        }

        /// <inheritdoc />
        public override double frameRate => 0; // Static images have no frame rate.

        /// <inheritdoc />
        public override string sourceName => image != null ? image.name : null;

        /// <inheritdoc />
        public override string[] sourceCandidateNames => _availableSources?.Select(source => source.name).ToArray();

        /// <inheritdoc />
        public override ResolutionStruct[] availableResolutions => _defaultAvailableResolutions;

        /// <inheritdoc />
        public override bool isPrepared => _outputTexture != null;

        /// <inheritdoc />
        public override bool isPlaying => _isPlaying;

        /// <summary>
        /// Selects an image source by its candidate ID from the list of available textures.
        /// </summary>
        /// <param name="sourceId">The ID of the source image to select.</param>
        public override void SelectSource(int sourceId)
        {
            // Valid IDs run from 0 to Length - 1. With three textures, ID 3 is rejected.
            if (sourceId < 0 || sourceId >= _availableSources.Length)
            {
                throw new ArgumentException($"Invalid source ID: {sourceId}");
            }

            image = _availableSources[sourceId];
        }

        /// <inheritdoc />
        public override IEnumerator Play()
        {
            // Reading image here may select the first texture as a side effect.
            if (image == null)
            {
                throw new InvalidOperationException("Image is not selected");
            }

            // A second Play keeps the existing texture instead of rebuilding it. A newly selected
            // image shows only after Stop and then Play.
            if (isPlaying)
            {
                yield break;
            }

            InitializeOutputTexture(image);

            _isPlaying = true;

            yield return null;
        }

        /// <inheritdoc />
        public override IEnumerator Resume()
        {
            // Resume reuses the texture from the last Play. After Stop it throws, and Play must be
            // called instead.
            if (!isPrepared)
            {
                throw new InvalidOperationException("Image is not prepared");
            }

            _isPlaying = true;

            yield return null;
        }

        /// <inheritdoc />
        public override void Pause()
        {
            // Static image source has no real paused state, but the state is managed here.
            _isPlaying = false;
        }

        /// <inheritdoc />
        public override void Stop()
        {
            _isPlaying = false;
            // Destroying and dropping the texture makes isPrepared false, so Resume throws until
            // Play runs again.
            UnityEngine.Object.Destroy(_outputTexture);
            _outputTexture = null;
        }

        /// <inheritdoc />
        public override Texture GetCurrentTexture()
        {
            // Return the cached texture, no frame is read.
            return _outputTexture;
        }

        /// <summary>
        /// Retrieves the default resolution from the available resolutions.
        /// </summary>
        /// <returns>The default resolution, or an empty struct if none is available.</returns>
        private ResolutionStruct GetDefaultResolution()
        {
            // A null or empty resolution list yields a default struct.
            return availableResolutions is { Length: > 0 } ? availableResolutions[0] : default;
        }

        /// <summary>
        /// Initializes the output texture with the pixel data from the source texture.
        /// Ensures the texture format is ARGB32.
        /// </summary>
        /// <param name="src">The source texture to copy pixel data from.</param>
        private void InitializeOutputTexture(Texture src)
        {
            // The output size comes from textureWidth and textureHeight, not from the source
            // image's own size.
            _outputTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);

            // Create a temporary copy of the source texture
            var tempTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.ARGB32, false);
            // ConvertTexture scales and converts the source into the temporary texture's size and
            // format.
            Graphics.ConvertTexture(src, tempTexture);

            var originalRenderTexture = RenderTexture.active;

            // Create a RenderTexture to read the pixels from
            var flippedRenderTexture = new RenderTexture(tempTexture.width, tempTexture.height, 32);
            // The copy goes into a RenderTexture because ReadPixels reads only from the active
            // render target.
            Graphics.Blit(tempTexture, flippedRenderTexture);

            // Copy the pixels to the output texture
            RenderTexture.active = flippedRenderTexture;
            var rect = new Rect(0, 0, _outputTexture.width, _outputTexture.height);
            // ReadPixels copies from RenderTexture.active into this texture, and Apply then
            // uploads the pixels so the texture can be used on the GPU.
            _outputTexture.ReadPixels(rect, 0, 0);
            _outputTexture.Apply();

            // The previous target is restored so later rendering and reads are unaffected.
            RenderTexture.active = originalRenderTexture;

            // The temporary copies are released once the pixels are read.
            UnityEngine.Object.Destroy(tempTexture);
            UnityEngine.Object.Destroy(flippedRenderTexture);
        }
    }
}
