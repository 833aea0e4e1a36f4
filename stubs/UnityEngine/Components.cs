// Stand-in for the Unity engine (UnityEngine): camera, canvas, sound and particle components.
// There is no screen or sound device here: they keep their state, and a sound says what it does.
// Not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>An orthographic camera over the canvas: one world unit is one pixel, the origin at the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x + Screen.width / 2f, position.y + Screen.height / 2f, position.z);
        }
    }

    public class Canvas : Behaviour
    {
        static Material defaultMaterial;
        public Camera worldCamera { get; set; }
        public static Material GetDefaultCanvasMaterial()
        {
            if (defaultMaterial == null) defaultMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
            return defaultMaterial;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Keeps the state of a sound; there is no sound device, so it logs what it plays.</summary>
    public class AudioSource : Behaviour
    {
        float volumeLevel = 1f;
        [NonSerialized] bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get { return playing; } }
        public float volume
        {
            get { return volumeLevel; }
            set
            {
                value = Mathf.Clamp01(value);
                if (playing && value != volumeLevel) Debug.Note("[Audio] " + Label + " volume " + value);
                volumeLevel = value;
            }
        }
        string Label { get { return clip != null ? clip.name : name; } }
        public void Play()
        {
            playing = true;
            Debug.Note("[Audio] play " + Label + (loop ? " (loop)" : "") + " volume " + volumeLevel);
        }
        public void Pause()
        {
            if (playing) Debug.Note("[Audio] pause " + Label);
            playing = false;
        }
    }

    /// <summary>Keeps the state of a particle effect; nothing is drawn.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
    }
}
