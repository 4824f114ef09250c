// Stands in for the Unity engine: cameras, materials, renderers, particles, the display and sound, with nothing drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object { }
    public class Sprite : Object { }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        Material instance;

        //Reading the material gives this renderer a copy of its own, as Unity does; setting it shares the one given
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial != instance) { sharedMaterial = instance = new Material { name = sharedMaterial.name + " (Instance)" }; }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class ParticleSystem : Component
    {
        public void Emit(int count) { } //No particles are drawn
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// This takes the first enabled camera whatever its tag, whereas Unity's main camera must
        /// be tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Components<Camera>(true).FirstOrDefault(c => c.enabled);
    }

    public struct Resolution
    {
        public int width, height;
    }

    public enum FullScreenMode { FullScreenWindow }

    public static class Screen
    {
        //A display stand-in with a few resolutions
        public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 } };
        public static Resolution currentResolution = resolutions[1];

        public static void SetResolution(int width, int height, FullScreenMode mode) => currentResolution = new Resolution { width = width, height = height };
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { } //Nothing is rendered
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value) => true; //No sound is played
    }
}
