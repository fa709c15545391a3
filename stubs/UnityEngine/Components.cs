// Stand-in for the Unity engine (sound, effects, materials, renderers, UI): not Unity itself, only
// the members that the game's scripts and the example host call. Nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float pitch = 1, volume = 1;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public float startSpeed;
        public void Emit(int count) { }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
        public Material(string name) => this.name = name;
    }

    public class MeshFilter : Component
    {
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        bool ownMaterials;

        /// <summary>The first read gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                    sharedMaterials = sharedMaterials.Select(m => (Material)Instantiate(m)).ToArray();
                ownMaterials = true;
                return sharedMaterials;
            }
        }
    }

    public class Projector : Component
    {
        public Material material;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Slider : Component
    {
        float sliderValue;
        public event Action<float> onValueChanged;

        public float value
        {
            get => sliderValue;
            set
            {
                if (value == sliderValue)
                    return;
                sliderValue = value;
                onValueChanged?.Invoke(value);
            }
        }
    }
}
