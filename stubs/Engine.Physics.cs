// Stand-in for the Unity engine's scene space: Transform/RectTransform, an orthographic Camera, Rigidbody2D, BoxCollider2D and Physics2D raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A child's world position is its parent's position plus its local position; parent rotation and scale are ignored.
    public class Transform : Component
    {
        [NonSerialized] internal Transform up_;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return up_; } set { SetParent(value, true); } }
        public Transform root => up_ == null ? this : up_.root;
        public Vector3 position
        {
            get { return up_ == null ? localPosition : up_.position + localPosition; }
            set { localPosition = up_ == null ? value : value - up_.position; }
        }
        public Quaternion rotation
        {
            get { return up_ == null ? localRotation : up_.rotation * localRotation; }
            set { localRotation = up_ == null ? value : Quaternion.Euler(value.eulerAngles - up_.rotation.eulerAngles); }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            up_?.kids.Remove(this);
            up_ = p;
            p?.kids.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            Engine.Refresh(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Unlike Unity, which measures anchoredPosition from the anchors, this is simply
        /// localPosition; setting it keeps the current z.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }

    // Orthographic camera centred on its transform; the view is 2 * orthographicSize high and aspect times that wide.
    public class Camera : Behaviour
    {
        public float orthographicSize = 10;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main
        {
            get
            {
                var cams = Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Camera>().Where(c => c.enabled).ToList();
                // Falls back to the first enabled camera when none is tagged MainCamera, whereas
                // Unity's Camera.main gives null in that case.
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        Vector2 Half => new Vector2(orthographicSize * aspect, orthographicSize);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / (2 * Half.x) + 0.5f, (w.y - c.y) / (2 * Half.y) + 0.5f, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var v = ScreenToViewportPoint(p) - new Vector3(0.5f, 0.5f);
            // The ray always points along +z from the matching point on the view plane, whatever
            // the camera's rotation, unlike Unity, which uses the camera's orientation.
            return new Ray(transform.position + new Vector3(v.x * 2 * Half.x, v.y * 2 * Half.y), Vector3.forward);
        }
    }

    // Moved by the frame loop when simulated and not kinematic: gravity then velocity, on scaled time; no collision response.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public bool simulated = true;
        public float gravityScale = 1;
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        internal static void StepAll(float dt)
        {
            foreach (var b in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<Rigidbody2D>().ToList())
            {
                if (b.isKinematic || !b.simulated || b.destroyed) continue;
                b.velocity += Physics2D.gravity * b.gravityScale * dt;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    // An axis-aligned box of size centred on transform.position + offset (transform scale is ignored).
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        // Nearest hit of the ray against active BoxCollider2D boxes on the layers in layerMask; a zero direction tests the origin point.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            var d = direction.normalized;
            foreach (var c in Engine.Live().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.comps).OfType<BoxCollider2D>())
            {
                if (!c.enabled) continue;
                var ctr = (Vector2)c.transform.position + c.offset;
                Vector2 lo = ctr - c.size / 2, hi = ctr + c.size / 2;
                float tmin = 0, tmax = distance;
                if (!Slab(origin.x, d.x, lo.x, hi.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, lo.y, hi.y, ref tmin, ref tmax)) continue;
                if (tmin < best.distance) best = new RaycastHit2D { collider = c, distance = tmin, point = origin + d * tmin };
            }
            return best;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            tmin = Math.Max(tmin, Math.Min(a, b));
            tmax = Math.Min(tmax, Math.Max(a, b));
            return tmin <= tmax;
        }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only these built-in names are known, so a layer added in the project's settings gives -1
        /// here, whereas Unity finds it.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) if (NameToLayer(n) >= 0) m |= 1 << NameToLayer(n);
            return m;
        }
    }
}
