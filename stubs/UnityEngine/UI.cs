// Stand-in for the Unity engine (not the engine itself): the UI controls, events and rendering
// components that the game's scripts use. Nothing is drawn; art is a blank placeholder.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent)MemberwiseClone();
            typeof(UnityEvent).GetField("listeners", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(copy, new List<UnityAction>(listeners));
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = new List<UnityAction<T0>>(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>Tweens the CanvasRenderer's alpha to the target, a step each frame from the first, landing on it exactly.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // ignoreTimeScale is ignored, and the fade steps by the scaled deltaTime. Starting a
            // fade stops every coroutine on this component, where Unity's replaces only the
            // previous fade.
            StopAllCoroutines();
            StartCoroutine(Fade(GetComponent<CanvasRenderer>(), alpha, duration));
        }

        static IEnumerator Fade(CanvasRenderer canvasRenderer, float target, float duration)
        {
            float start = canvasRenderer.GetAlpha();
            for (float t = Time.deltaTime; t < duration; t += Time.deltaTime)
            {
                canvasRenderer.SetAlpha(start + (target - start) * (t / duration));
                yield return null;
            }
            canvasRenderer.SetAlpha(target);
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool value;
        ToggleGroup groupValue;

        public ToggleGroup group
        {
            get => groupValue;
            set
            {
                groupValue?.toggles.Remove(this);
                groupValue = value;
                value?.toggles.Add(this);
            }
        }

        bool InActiveGroup => groupValue != null && groupValue.enabled && groupValue.gameObject.activeInHierarchy && gameObject.activeInHierarchy;

        /// <summary>
        /// Calls onValueChanged only when the value changes. In an active group, turning on first
        /// turns off the group's other toggles; without allowSwitchOff the last one on stays on.
        /// </summary>
        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value) return;
                if (!value && InActiveGroup && !groupValue.allowSwitchOff && !groupValue.toggles.Exists(t => t != this && t.isOn)) return;
                this.value = value;
                if (value && InActiveGroup)
                    foreach (Toggle other in groupValue.toggles.ToArray())
                        if (other != this) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }
}

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float alpha = 1f;
        public float GetAlpha() => alpha;
        public void SetAlpha(float value) => alpha = value;
    }

    /// <summary>A blank placeholder for art.</summary>
    public class Sprite : Object { }

    /// <summary>A blank placeholder for sound.</summary>
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Records what the scripts ask of it; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        internal override Component CloneComponent()
        {
            var copy = new Animator { enabled = enabled };
            foreach (var pair in bools) copy.bools[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true once Play is called, because nothing here finishes or stops the
        /// system, unlike Unity.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that has ended, where Unity turns it
        /// false when playback ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// The camera is always treated as orthographic, and the result keeps the camera's own z.
        /// Unity would add screen.z as the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * unitsPerPixel, p.y + (screen.y - Screen.height / 2f) * unitsPerPixel, p.z);
        }

        /// <summary>
        /// z is always 0, where Unity gives the world distance from the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float pixelsPerUnit = Screen.height / (orthographicSize * 2f);
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (world.x - p.x) * pixelsPerUnit, Screen.height / 2f + (world.y - p.y) * pixelsPerUnit, 0);
        }
    }
}
