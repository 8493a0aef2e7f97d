// Stand-in for the Unity engine: UnityEngine.RectTransform, the Transform of UI elements. Plain
// layout data with both anchors at the centre of the parent's rect (Unity's default; nothing here
// moves them): anchoredPosition is relative to that centre and localPosition derives from it;
// rect, offsetMin and offsetMax follow Unity's relations. A RectTransform made with `new` (no
// GameObject) works as a detached holder of these values.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private static readonly Vector2 Center = new Vector2(0.5f, 0.5f);

        private Vector2 anchoredValue;
        private float depth;

        public RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get => anchoredValue;
            set => anchoredValue = value;
        }

        public Vector2 pivot { get; set; } = Center;

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get => anchoredValue - Scale(sizeDelta, pivot);
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredValue += Scale(change, Vector2.one - pivot);
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get => anchoredValue + Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredValue += Scale(change, pivot);
            }
        }

        /// <summary>The rectangle in local space: sizeDelta around the pivot (the anchors, being
        /// together, add none of the parent's size).</summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override Vector3 LocalPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector3(anchoredValue.x + reference.x, anchoredValue.y + reference.y, depth);
            }
            set
            {
                Vector2 reference = AnchorReference();
                anchoredValue = new Vector2(value.x - reference.x, value.y - reference.y);
                depth = value.z;
            }
        }

        internal override void CopyLocal(Transform source)
        {
            base.CopyLocal(source);
            if (source is RectTransform r)
            {
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
                anchoredValue = r.anchoredValue;
                depth = r.depth;
            }
            else
            {
                LocalPosition = source.LocalPosition;
            }
        }

        /// <summary>Takes the place of the GameObject's plain Transform: same parent, sibling index,
        /// children and local values.</summary>
        internal void TakePlaceOf(Transform old)
        {
            parentRef = old.parentRef;
            if (parentRef != null)
            {
                parentRef.children[parentRef.children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = this;
                children.Add(child);
            }
            old.children.Clear();
            old.parentRef = null;
            CopyLocal(old);
        }

        /// <summary>Where the anchors sit: the centre of the parent's rect (parent's local space).</summary>
        private Vector2 AnchorReference() => parentRef is RectTransform p ? p.rect.center : Vector2.zero;

        private static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    }
}
