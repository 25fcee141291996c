// Stand-in for the Unity engine's built-in components: plain 2D physics and the state that the
// screen shows (animators, particles, renderers, UI). The scene builders set their values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        // A body of mass 1: the force acts for one fixed step.
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
        internal override void EngineDisable() => velocity = Vector2.zero;
    }

    /// <summary>A circle of the given radius, always a trigger.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        internal bool Touches(Collider2D other) => (transform.position - other.transform.position).magnitude <= radius + other.radius;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string state { get; private set; } = "";
        public void Play(string stateName) => state = stateName;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    /// <summary>Particles are not simulated: while playing, every hitInterval seconds the system's
    /// particles reach each collider within collisionRadius, which sends OnParticleCollision.</summary>
    public class ParticleSystem : Component
    {
        public bool playOnAwake, loop, disableOnStop;
        public float duration = 1f, collisionRadius, hitInterval = 1f;
        double playStart, nextHit;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (!gameObject.activeInHierarchy) return;
            isPlaying = true;
            playStart = nextHit = Engine.time;
        }
        internal override void EngineEnable() { if (playOnAwake) Play(); }
        internal override void EngineDisable() => isPlaying = false;

        internal void Tick(List<Collider2D> colliders)
        {
            if (!isPlaying) return;
            if (!loop && Engine.time >= playStart + duration)
            {
                isPlaying = false;
                if (disableOnStop) gameObject.SetActive(false);
                return;
            }
            if (collisionRadius <= 0 || Engine.time < nextHit) return;
            nextHit = Engine.time + hitInterval;
            var root = Engine.Root(gameObject);
            foreach (var c in colliders.Where(c => Engine.Root(c.gameObject) != root))
            {
                if (gameObject.activeInHierarchy && c.gameObject.activeInHierarchy && (c.transform.position - transform.position).magnitude <= collisionRadius + c.radius)
                    Engine.SendToObject(gameObject, "OnParticleCollision", c.gameObject);
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public bool flipX;
    }

    public class TrailRenderer : Component
    {
        public bool enabled = true;
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Material material;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();

        /// <summary>The player's click: nothing happens while the button is hidden or not interactable.</summary>
        public bool Click()
        {
            if (!interactable || !gameObject.activeInHierarchy) return false;
            try
            {
                onClick.Invoke();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
    }
}
