// Stand-in for the Unity engine: UnityEngine.UI.HorizontalLayoutGroup. When enabled and in each
// LateUpdate (Unity lays out before drawing), the active children stand side by side from this
// rect's left edge, each its width plus spacing after the one before; sizes and heights stay.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float m_Spacing;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayOut();
        }

        private void LateUpdate()
        {
            LayOut();
        }

        private void LayOut()
        {
            float x = ((RectTransform)transform).rect.xMin;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf && child is RectTransform element)
                {
                    element.localPosition = new Vector3(x + element.rect.width * element.pivot.x, element.localPosition.y, element.localPosition.z);
                    x += element.rect.width + spacing;
                }
            }
        }
    }
}
