// Stand-in for the Unity engine: UnityEngine.Transform, position, rotation and scale of an object
// in the parent/child hierarchy. World values are computed from the local ones through the parents.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        protected internal Transform()
        {
        }

        /// <summary>The position in the parent's space (a RectTransform derives it from its anchors).</summary>
        internal virtual Vector3 LocalPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Vector3 localPosition
        {
            get => LocalPosition;
            set => LocalPosition = value;
        }

        public Vector3 position
        {
            get => parentRef == null ? LocalPosition : parentRef.TransformPoint(LocalPosition);
            set => LocalPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = Normalized(value);
        }

        public Quaternion rotation
        {
            get => parentRef == null ? localRotationValue : parentRef.rotation * localRotationValue;
            set => localRotationValue = Normalized(parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value);
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        /// <summary>The world scale, as the product of the local scales (rotation skew ignored, as in Unity).</summary>
        public Vector3 lossyScale => parentRef == null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotationValue.eulerAngles;
            set => localRotationValue = Quaternion.Euler(value);
        }

        public Vector3 up => rotation * Vector3.up;

        /// <summary>Setting it keeps the world position (SetParent(value, true)).</summary>
        public Transform parent
        {
            get => parentRef;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public int hierarchyCapacity { get; set; }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Moves this object under <paramref name="parent"/> (null: to the root of its scene), keeping
        /// the world position, rotation and scale if asked, else the local ones. Becoming active or
        /// inactive through the move calls OnEnable / OnDisable.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentRef))
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.parentRef)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: '" + name + "' can not become a child of itself or of its own child.");
                    return;
                }
            }
            bool wasActive = go != null && Engine.ActiveWithMessages(go);
            SceneData scene = go != null ? Engine.Root(go).ownerScene : null;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            Link(parent);
            if (parent == null && go != null)
            {
                go.ownerScene = scene;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScaleValue = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            if (go != null)
            {
                Engine.ActivationChanged(go, wasActive);
            }
        }

        public void SetSiblingIndex(int index)
        {
            if (parentRef == null)
            {
                return;
            }
            List<Transform> siblings = parentRef.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Max(0, System.Math.Min(index, siblings.Count)), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRotationValue * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>Turns by <paramref name="angle"/> degrees around <paramref name="axis"/> given in local space.</summary>
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotationValue * Quaternion.AngleAxis(angle, axis);

        /// <summary>The children in sibling order (indexed live, as Unity's enumerator).</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = LocalPosition + localRotationValue * Vector3.Scale(localScaleValue, point);
            return parentRef == null ? inParent : parentRef.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentRef == null ? point : parentRef.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(localRotationValue) * (inParent - LocalPosition), localScaleValue);
        }

        /// <summary>Re-links this transform under another parent; no world values kept, no messages.</summary>
        internal void Link(Transform parent)
        {
            parentRef?.children.Remove(this);
            parentRef = parent;
            parent?.children.Add(this);
        }

        /// <summary>Copies the local values of <paramref name="source"/> (Instantiate).</summary>
        internal virtual void CopyLocal(Transform source)
        {
            localPositionValue = source.LocalPosition;
            localRotationValue = source.localRotationValue;
            localScaleValue = source.localScaleValue;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
            => new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        private static Quaternion Normalized(Quaternion q)
        {
            float length = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return length > 0f ? new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length) : Quaternion.identity;
        }
    }
}
