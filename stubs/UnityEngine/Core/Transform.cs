// Stand-in for Unity's UnityEngine.Transform and RectTransform (plain, only what the game calls):
// hierarchy and local/world position, rotation, scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Write-only here, while Unity's localEulerAngles can also be read back.
        /// </summary>
        public Vector3 localEulerAngles
        {
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parent == null ? p : parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }

        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public Transform parent { get; private set; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (p == (object)parent)
            {
                return;
            }
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            Attach(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            gameObject.RefreshTree();
        }

        /// <summary>Moves under p (or to the scene roots) keeping local values; no messages.</summary>
        internal void Attach(Transform p)
        {
            DetachFromParent();
            parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
            else if (!gameObject.isAsset)
            {
                GameObject.roots.Add(gameObject);
            }
        }

        internal void DetachFromParent()
        {
            if (parent != null)
            {
                parent.children.Remove(this);
                parent = null;
            }
            else
            {
                GameObject.roots.Remove(gameObject);
            }
        }

        public Transform root { get { return parent == null ? this : parent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Direct child by name (inactive too).</summary>
        public Transform Find(string n) { return children.Find(c => c.gameObject.name == n); }

        /// <summary>
        /// A scene root keeps its place here, while Unity also moves a root object to the end of
        /// the scene's root list.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (parent != null)
            {
                parent.children.Remove(this);
                parent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// Write-only here and copied straight into localPosition, while Unity places it relative
        /// to the anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            set { localPosition = value; }
        }
    }
}
