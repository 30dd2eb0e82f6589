// Stand-in for Unity's 2D physics, rendering, audio and 2D-light components; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Each frame its velocity moves its object, except into another object's BoxCollider2D.</summary>
    public class Rigidbody2D : Behaviour
    {
        public Vector2 velocity;

        /// <summary>
        /// Unlike Unity, which simulates gravity and collider contacts, this stub has no gravity
        /// and simply moves by velocity times Time.deltaTime, first along x and then along y,
        /// dropping either step if it is blocked.
        /// </summary>
        void FixedUpdate()
        {
            Vector3 p = transform.position;
            var step = new Vector3(velocity.x * Time.deltaTime, 0);
            p = Blocked(p + step) ? p : p + step;
            step = new Vector3(0, velocity.y * Time.deltaTime);
            transform.position = Blocked(p + step) ? p : p + step;
        }

        /// <summary>
        /// Only the object's position point is tested, strictly inside other active objects' boxes,
        /// whereas Unity collides whole collider shapes.
        /// </summary>
        bool Blocked(Vector3 p) => Engine.objects.Where(o => o != gameObject && o.inScene && o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<BoxCollider2D>()).Any(b => b.Contains(p));
    }

    public class BoxCollider2D : Component
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector3 p)
        {
            Vector3 c = transform.position;
            return Math.Abs(p.x - c.x - offset.x) < size.x / 2 && Math.Abs(p.y - c.y - offset.y) < size.y / 2;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        public Color GetColor(string name) => colors.GetValueOrDefault(name);
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
        public Material material;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    /// <summary>Images carry a size only: the art is a blank placeholder.</summary>
    public class Sprite : Object
    {
        public Vector2 size;
    }

    public class AudioClip : Object
    {
    }

    /// <summary>There is no sound device: playing prints which clip plays.</summary>
    public class AudioSource : Component
    {
        public bool loop, playOnAwake = true;
        public AudioClip clip;

        public void Play() => Debug.Log("[sound " + clip?.name + "]");
        public void PlayOneShot(AudioClip oneShot) => Debug.Log("[sound " + oneShot?.name + "]");
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Component
    {
        public Color color = new Color(1, 1, 1);
        public float intensity = 1, pointLightOuterRadius = 1;
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Named by a using line only.</summary>
    public static class DebugUI
    {
    }
}
