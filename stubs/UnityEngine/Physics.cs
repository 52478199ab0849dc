// Stand-in for the game engine: cameras, box colliders and ray casts, with no renderer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Looks along its transform's +Z. Screen points have their origin at the bottom left and z is
    /// the distance along the view.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f;
        public bool orthographic;

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(v.z);
            return new Vector3((v.x / (h * aspect) + 1f) * 0.5f * Screen.width, (v.y / h + 1f) * 0.5f * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 v = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * v;
        }

        /// <summary>
        /// Starts on the near plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(a, ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f)) - a);
        }

        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A box around center with the given size, both in the object's local space.
    /// </summary>
    public sealed class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;

        public Transform transform => collider != null ? collider.transform : null;
    }

    /// <summary>
    /// Ray casts against the enabled box colliders of active objects; a ray that starts inside a box
    /// does not hit it.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>
        /// Nearest first.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Engine.Find(typeof(BoxCollider)))
                if (box.enabled && Hit(box, ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { collider = box, distance = d, point = ray.origin + ray.direction * d });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>
        /// Slab test in the box's local space, where the ray keeps its parameter (world distance).
        /// </summary>
        static bool Hit(BoxCollider box, Ray ray, out float distance)
        {
            Transform t = box.transform;
            Vector3 s = t.lossyScale, o = t.InverseTransformPoint(ray.origin) - box.center, v = t.InverseTransformVector(ray.direction);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float h = Mathf.Abs(box.size[i]) * 0.5f;
                if (Mathf.Abs(v[i]) < 1e-9f)
                {
                    if (Mathf.Abs(o[i]) > h) far = -1f;
                    continue;
                }
                float a = (-h - o[i]) / v[i], b = (h - o[i]) / v[i];
                near = Mathf.Max(near, Mathf.Min(a, b));
                far = Mathf.Min(far, Mathf.Max(a, b));
            }
            distance = near;
            return near <= far && near >= 0f && s.x * s.y * s.z != 0f;
        }
    }
}
