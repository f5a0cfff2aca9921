// A stand-in for the Unity engine, not the engine itself: animators, sounds, the camera and the
// UI pieces that the game's scripts use, written from their calls. What changes is printed.
using System.Collections.Generic;

namespace UnityEngine
{
    // Holds its parameters, with no state machine; each change and each trigger is printed.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => Set(name, value);

        public void SetInteger(string name, int value) => Set(name, value);

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Engine.Print($"{gameObject.name} animation {name}");
        }

        private void Set(string name, object value)
        {
            if (parameters.TryGetValue(name, out object old) && old.Equals(value)) return;
            parameters[name] = value;
            Engine.Print($"{gameObject.name} animation {name} = {value}");
        }
    }

    // Has no clip: it plays until stopped, and each start is printed.
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print($"sound {gameObject.name}");
        }

        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // A plain mapping: 100 pixels a unit, the camera's position at the centre of a 1920 x 1080 screen.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(960 + d.x * 100, 540 + d.y * 100, d.z);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
    }

    public class ContentSizeFitter : Behaviour
    {
        public enum FitMode
        {
            Unconstrained,
            PreferredSize
        }

        public FitMode horizontalFit;
    }
}

namespace TMPro
{
    // Each text set is printed with the object's name.
    public class TMP_Text : UnityEngine.Behaviour
    {
        private string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                if (!string.IsNullOrEmpty(value)) UnityEngine.Engine.Print($"{gameObject.name}: {value}");
            }
        }
    }
}
