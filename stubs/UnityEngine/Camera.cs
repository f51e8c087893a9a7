// Stand-in for Unity's UnityEngine.Camera (engine not rebuilt): an orthographic camera mapping screen pixels
// (0,0 bottom-left) to world points around its transform, and rays for raycasts.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> All = new List<Camera>();
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in All)
                    if (c.isActiveAndEnabled)
                    {
                        if (c.CompareTag("MainCamera")) return c;
                        if (first == null) first = c;
                    }
                // Falls back to the first active camera when none is tagged MainCamera; Unity
                // returns null then.
                return first;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always an orthographic mapping, even with orthographic false; Unity projects perspective
        /// cameras through their field of view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var local = new Vector3((p.x / Screen.width * 2f - 1f) * m_OrthographicSize * aspect, (p.y / Screen.height * 2f - 1f) * m_OrthographicSize, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (m_OrthographicSize * aspect) + 1f) / 2f * Screen.width, (l.y / m_OrthographicSize + 1f) / 2f * Screen.height, l.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, m_NearClipPlane)), transform.forward);

        internal override void EngineAttach() => All.Add(this);
        internal override void EngineDetach() => Engine.RemoveRef(All, this);
    }
}
