// Stand-in for Unity's rendering, audio, animation and UI components: plain holders of the values
// that scripts set and read, with art as blank placeholders. AudioSource.PlayClipAtPoint logs the
// clip; Animator.Play records the state that the host's placeholder clips follow.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source?.name ?? ""; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool mute;
        /// <summary>
        /// Only logs the clip's name in this stub; no sound plays, and the position and volume are
        /// ignored.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) =>
            Debug.Log("sound " + clip?.name);
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        /// <summary>The state last played and how often Play was called; the host reads them.</summary>
        public string state { get; private set; } = "";
        public int plays { get; private set; }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// Layer and normalized time are ignored in this stub; only the state name and a play count
        /// are recorded.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            plays++;
        }
    }

    public class ParticleSystem : Component
    {
        Vector3 shapeBox;
        public ShapeModule shape => new ShapeModule(this);
        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public Vector3 box { get => system.shapeBox; set => system.shapeBox = value; }
        }
    }

    public class EllipsoidParticleEmitter : Component
    {
        public bool emit;
    }

    public struct Resolution
    {
        public int width, height;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float alphaHitTestMinimumThreshold;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Behaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => current;
            // Unlike Unity's Slider, this stub does not clamp the value to a minimum and maximum,
            // though it too raises onValueChanged only when the value changes.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
