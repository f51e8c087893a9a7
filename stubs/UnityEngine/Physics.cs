// Stand-in for Unity's physics (engine not rebuilt): Collider/BoxCollider (axis-aligned world boxes), raycasts
// against enabled colliders on the masked layers, Rigidbody velocity/gravity/forces, and trigger enter/exit messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Bodies move only by their velocity, gravity and added forces. Unlike Unity, no contact is
    /// ever solved, so a Rigidbody passes through any collider, and colliders send only trigger
    /// messages, never collision ones.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public abstract class Collider : Component
    {
        internal static readonly List<Collider> All = new List<Collider>();
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; Engine.Sync(this); } }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => _gameObject.GetComponentInParent<Rigidbody>(true);
        public abstract Bounds bounds { get; }
        internal bool Live => m_Enabled && !_destroyed && _gameObject._activeInHierarchy;
        internal override bool EnabledFlag => m_Enabled;
        internal override void EngineAttach() => All.Add(this);
        internal override void EngineDetach() => Engine.RemoveRef(All, this);

        /// <summary>
        /// Unity tests a ray against the oriented box, but here it is tested against the world
        /// axis-aligned bounds. A rotated BoxCollider is therefore also hit in the empty space
        /// around its corners.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            var b = bounds;
            // As in Unity, a ray that starts inside the collider does not hit it.
            if (!Live || b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
            hit = new RaycastHit { collider = this, point = ray.GetPoint(d), distance = d };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        // The world axis-aligned box around the transformed local box.
        public override Bounds bounds
        {
            get
            {
                var t = transform;
                var e = m_Size * 0.5f;
                var b = new Bounds(t.TransformPoint(m_Center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(m_Center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> All = new List<Rigidbody>();
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        Vector3 _force, _impulse;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: _force += force / m_Mass; break;
                case ForceMode.Acceleration: _force += force; break;
                case ForceMode.Impulse: _impulse += force / m_Mass; break;
                case ForceMode.VelocityChange: _impulse += force; break;
            }
        }

        internal override void EngineAttach() => All.Add(this);
        internal override void EngineDetach() => Engine.RemoveRef(All, this);

        internal void Integrate(float dt)
        {
            if (m_IsKinematic || !_gameObject._activeInHierarchy) { _force = _impulse = Vector3.zero; return; }
            velocity += _impulse + (_force + (m_UseGravity ? Physics.gravity : Vector3.zero)) * dt;
            _force = _impulse = Vector3.zero;
            var t = transform;
            t.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * t.rotation;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>(PairComparer.Instance);

        /// <summary>
        /// Unity's default mask skips the Ignore Raycast layer, but these overloads test every
        /// layer, so colliders on that layer are hit too.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, AllLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, AllLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        // Every hit along the ray, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = AllLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Collider.All)
                if ((layerMask & (1 << c._gameObject.layer)) != 0 && c.Raycast(ray, out var h, maxDistance)) hits.Add(h);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        internal static void Simulate(float dt)
        {
            foreach (var rb in Rigidbody.All.ToArray()) if (!rb._destroyed) rb.Integrate(dt);
            // Pairs that can send a message: one side a trigger or with a Rigidbody, one side with a trigger handler.
            var live = Collider.All.FindAll(c => c.Live);
            int n = live.Count;
            var act = new bool[n]; var lis = new bool[n]; var box = new Bounds?[n];
            var cand = new List<int>();
            for (int i = 0; i < n; i++)
            {
                var rb = live[i].attachedRigidbody;
                // In Unity, trigger messages need a trigger and a Rigidbody in the pair. Here two
                // triggers with no Rigidbody also send OnTriggerEnter and OnTriggerExit, and so
                // does a non-trigger collider with a Rigidbody overlapping any other collider,
                // where Unity would send collision messages.
                act[i] = live[i].isTrigger || rb != null;
                lis[i] = Listens(live[i]._gameObject) || rb != null && Listens(rb._gameObject);
                if (act[i] || lis[i]) cand.Add(i);
            }
            var now = new HashSet<(Collider, Collider)>(PairComparer.Instance);
            foreach (int i in cand)
                for (int j = 0; j < n; j++)
                {
                    if (j == i || (act[j] || lis[j]) && j < i || !(act[i] || act[j]) || !(lis[i] || lis[j])) continue;
                    Collider a = live[i], b = live[j];
                    if (a._gameObject == (object)b._gameObject) continue;
                    box[i] ??= a.bounds; box[j] ??= b.bounds;
                    if (box[i].Value.Intersects(box[j].Value)) now.Add(a._seq < b._seq ? (a, b) : (b, a));
                }
            var entered = new List<(Collider, Collider)>();
            foreach (var p in now) if (!_touching.Contains(p)) entered.Add(p);
            var exited = new List<(Collider, Collider)>();
            foreach (var p in _touching) if (!now.Contains(p)) exited.Add(p);
            _touching.Clear();
            _touching.UnionWith(now);
            // As in Unity, a pair that ends because a collider was disabled, deactivated or destroyed sends no exit.
            foreach (var (a, b) in exited) if (a.Live && b.Live) { Send(a, b, false); Send(b, a, false); }
            foreach (var (a, b) in entered) { Send(a, b, true); Send(b, a, true); }
        }

        static bool Listens(GameObject go)
        {
            foreach (var c in go._components)
                if (c is MonoBehaviour m && (m._msgs.OnTriggerEnter != null || m._msgs.OnTriggerExit != null)) return true;
            return false;
        }

        static void Send(Collider to, Collider other, bool enter)
        {
            if (!to.Live || !Object.Alive(other)) return;
            var rb = to.attachedRigidbody;
            SendTo(to._gameObject, other, enter);
            if (rb != null && rb._gameObject != to._gameObject) SendTo(rb._gameObject, other, enter);
        }
        static void SendTo(GameObject go, Collider other, bool enter)
        {
            foreach (var c in go._components.ToArray())
                if (c is MonoBehaviour b && b._awoken && !b._destroyed) b.Send(enter ? b._msgs.OnTriggerEnter : b._msgs.OnTriggerExit, other);
        }

        sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public static readonly PairComparer Instance = new PairComparer();
            public bool Equals((Collider, Collider) a, (Collider, Collider) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
            public int GetHashCode((Collider, Collider) p) => p.Item1.GetInstanceID() * 31 + p.Item2.GetInstanceID();
        }

        internal static void ResetAll() { gravity = new Vector3(0, -9.81f, 0); _touching.Clear(); }
    }
}
