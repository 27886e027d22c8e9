// Stand-in for the Unity engine's physics: each fixed step moves every active non-kinematic Rigidbody
// (gravity when useGravity) and, for each enabled box collider that it newly overlaps, calls
// OnCollisionEnter, or OnTriggerEnter where one collider is a trigger, on the scripts of both objects.
// No bounce and no spin.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_IsKinematic, m_UseGravity = true;
        public float mass = 1;
        internal HashSet<Collider> touching = new HashSet<Collider>();
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }

        /// <summary>A kinematic body keeps no velocity.</summary>
        public bool isKinematic
        {
            get => m_IsKinematic;
            set { m_IsKinematic = value; if (value) velocity = Vector3.zero; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true, m_IsTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        internal bool live => !destroyed && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        /// <summary>The world box around the collider's eight corners.</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1));
                Vector3 p = transform.TransformPoint(corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
            return (min, max);
        }
    }

    /// <summary>
    /// Physics.Step tests only BoxCollider bounds, so a MeshCollider never raises a message. In
    /// Unity it collides.
    /// </summary>
    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public ContactPoint[] contacts { get; }
        internal Collision(GameObject other, Vector3 point) { gameObject = other; contacts = new[] { new ContactPoint { point = point } }; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static void Step(float dt)
        {
            BoxCollider[] boxes = EngineHost.components.OfType<BoxCollider>().ToArray();
            foreach (Rigidbody rb in EngineHost.components.OfType<Rigidbody>().ToArray())
            {
                // A kinematic body is skipped, so it raises neither collisions nor triggers. In
                // Unity, a kinematic Rigidbody that enters a trigger gets OnTriggerEnter.
                if (rb.destroyed || rb.isKinematic || !rb.gameObject.activeInHierarchy)
                {
                    rb.touching.Clear();
                    continue;
                }
                if (rb.useGravity) rb.velocity += gravity * dt;
                // Nothing blocks the move, so overlapping boxes only raise the enter message and
                // keep passing through each other. Unity pushes solid bodies apart.
                rb.transform.position += rb.velocity * dt;
                var now = new HashSet<Collider>();
                foreach (BoxCollider own in rb.GetComponents<BoxCollider>())
                    foreach (BoxCollider other in boxes)
                    {
                        if (!own.live) break;
                        if (other.gameObject == rb.gameObject || !other.live) continue;
                        var (a0, a1) = own.Bounds();
                        var (b0, b1) = other.Bounds();
                        Vector3 lo = Vector3.Max(a0, b0), hi = Vector3.Min(a1, b1);
                        if (lo.x >= hi.x || lo.y >= hi.y || lo.z >= hi.z) continue;
                        now.Add(other);
                        if (rb.touching.Contains(other)) continue;
                        if (own.isTrigger || other.isTrigger)
                        {
                            Send(rb.gameObject, "OnTriggerEnter", other);
                            Send(other.gameObject, "OnTriggerEnter", own);
                        }
                        else
                        {
                            Send(rb.gameObject, "OnCollisionEnter", new Collision(other.gameObject, (lo + hi) / 2));
                            Send(other.gameObject, "OnCollisionEnter", new Collision(rb.gameObject, (lo + hi) / 2));
                        }
                    }
                rb.touching = now;
            }
        }

        static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) EngineHost.Call(mb, message, arg);
        }
    }
}
