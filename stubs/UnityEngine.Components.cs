// Stands in for Unity's built-in components and assets: Camera, Physics2D with BoxCollider2D, Sprite, SpriteRenderer,
// Animator, AudioSource. No rendering and no sound: they hold their state.
namespace UnityEngine
{
    // Orthographic: the screen's height spans 2 x orthographicSize world units around the camera's position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The first active camera tagged MainCamera, else the first active camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in EngineHost.objects)
                    if (go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                    {
                        if (go.tag == "MainCamera") return c;
                        first = first ?? c;
                    }
                return first;
            }
        }

        float Unit => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal bool Contains(Vector2 p)
        {
            var s = transform.lossyScale;
            var w = transform.position;
            float cx = w.x + offset.x * s.x, cy = w.y + offset.y * s.y;
            return System.Math.Abs(p.x - cx) <= System.Math.Abs(size.x * s.x) / 2f && System.Math.Abs(p.y - cy) <= System.Math.Abs(size.y * s.y) / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        // A point test at origin (the callers cast with a zero direction): the first active, enabled box holding it.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            // Only BoxCollider2D shapes are tested, in object creation order; Unity tests every
            // Collider2D shape and returns the hit nearest along the ray.
            foreach (var go in EngineHost.objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.comps)
                        if (c is BoxCollider2D b && b.enabled && b.Contains(origin)) return new RaycastHit2D { collider = b, point = origin };
            return default;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name = "Sprite") { this.name = name; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        public float stateLength = 1f;
        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// The layer index is ignored and length is always stateLength, which is set by hand; in
        /// Unity it is the length of the state now playing on that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = stateLength };
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
