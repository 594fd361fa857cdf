// Stand-in for the Unity engine: the built-in components the scripts use (camera, renderers, audio, animator,
// 2D physics). They hold what is set on them; Rigidbody2D moves by its velocity and gravity, and a raycast
// crosses the colliders' boxes. Contacts are not detected: the host delivers them (Host.Contact).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float farClipPlane = 1000;

        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        /// <summary>Orthographic: screen pixels to world units around the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;

        public void Play() { }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, bool> bools;

        public void SetBool(string name, bool value) { (bools ?? (bools = new Dictionary<string, bool>()))[name] = value; }
        public bool GetBool(string name) { return bools != null && bools.TryGetValue(name, out bool value) && value; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The box: centre at the transform's position, size its lossy scale, turned by its z angle.</summary>
        internal bool Crosses(Vector2 origin, Vector2 direction, out float distance)
        {
            Vector3 s = transform.lossyScale;
            Vector3 o = Transform.Turn((Vector3)origin - transform.position, -transform.eulerAngles.z);
            Vector3 d = Transform.Turn(direction.normalized, -transform.eulerAngles.z);
            float enter = 0, exit = float.PositiveInfinity;
            distance = 0;
            for (int axis = 0; axis < 2; axis++)
            {
                float start = axis == 0 ? o.x : o.y, step = axis == 0 ? d.x : d.y, half = Math.Abs(axis == 0 ? s.x : s.y) / 2;
                if (Math.Abs(step) < 1e-7f)
                {
                    if (Math.Abs(start) > half) return false;
                    continue;
                }
                float t1 = (-half - start) / step, t2 = (half - start) / step;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit;
        }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D other) { collider = other; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        internal void Step(float deltaTime)
        {
            transform.position += (Vector3)(velocity * deltaTime);
            velocity += new Vector2(0, -9.81f) * gravityScale * deltaTime;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>No contacts are detected here; the pair is remembered so the host delivers none between them.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            Host.ignoredLayers.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        /// <summary>The nearest enabled collider of an active object on a layer in the mask that the ray crosses.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D();
            foreach (GameObject go in Host.live)
            {
                Collider2D c = go.GetComponent<Collider2D>();
                if (c == null || !c.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                if (c.Crosses(origin, direction, out float d) && d <= distance && (hit.collider == null || d < hit.distance))
                {
                    hit.collider = c;
                    hit.distance = d;
                    hit.point = origin + direction.normalized * d;
                }
            }
            return hit;
        }
    }
}
