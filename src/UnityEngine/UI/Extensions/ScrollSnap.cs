using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Paged horizontal scroll view: each active child of the ScrollRect's content is a page. A
    /// drag moves the content freely; when it ends, the page nearest the view's centre is slid to
    /// the centre. Every time the view is enabled it jumps to initPage, which the owner sets in its
    /// own OnEnable, and reports that page; onPageChange is raised whenever the shown page differs
    /// from the last one reported.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour, IScrollSnap, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Page shown when the view is enabled.
        /// </summary>
        public int initPage;

        public event Action<int> onPageChange;

        /// <summary>
        /// Fraction of the remaining distance covered per second while sliding to a page.
        /// </summary>
        [SerializeField]
        private float lerpSpeed = 10f;

        private ScrollRect scrollRect;
        private bool lerp;
        private float lerpTargetX;
        private int reportedPage = -1;
        private bool pendingInitPage;

        private void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        private void OnEnable()
        {
            // The page is applied on the next Update, after every OnEnable of this activation has
            // run, so an initPage set by the owner's OnEnable is used whatever the order.
            reportedPage = -1;
            pendingInitPage = true;
        }

        private void Update()
        {
            if (pendingInitPage)
            {
                pendingInitPage = false;
                JumpTo(initPage);
            }

            if (lerp)
            {
                RectTransform content = scrollRect.content;
                float x = Mathf.Lerp(content.position.x, lerpTargetX, Mathf.Clamp01(lerpSpeed * Time.deltaTime));
                if (Mathf.Abs(x - lerpTargetX) < 0.01f)
                {
                    x = lerpTargetX;
                    lerp = false;
                }
                content.position = new Vector3(x, content.position.y, content.position.z);
            }
        }

        /// <summary>
        /// Slides to the page (clamped to the pages there are) and reports it.
        /// </summary>
        public void ChangePage(int page)
        {
            List<Transform> pages = Pages();
            if (pages.Count == 0)
            {
                return;
            }
            page = Mathf.Clamp(page, 0, pages.Count - 1);
            lerpTargetX = ContentXCentring(pages[page]);
            lerp = true;
            Report(page);
        }

        public void SetLerp(bool value)
        {
            lerp = value;
        }

        /// <summary>
        /// Index of the page nearest the view's centre, 0 when there are no pages.
        /// </summary>
        public int CurrentPage()
        {
            List<Transform> pages = Pages();
            float centreX = transform.position.x;
            int nearest = 0;
            for (int i = 1; i < pages.Count; i++)
            {
                if (Mathf.Abs(pages[i].position.x - centreX) < Mathf.Abs(pages[nearest].position.x - centreX))
                {
                    nearest = i;
                }
            }
            return nearest;
        }

        /// <summary>
        /// A page change by hand starts: sliding stops so the drag moves the content.
        /// </summary>
        public void StartScreenChange()
        {
            scrollRect.velocity = Vector2.zero;
            SetLerp(false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            StartScreenChange();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            scrollRect.velocity = Vector2.zero;
            ChangePage(CurrentPage());
        }

        /// <summary>
        /// Puts the page (clamped) at the centre at once and reports it.
        /// </summary>
        private void JumpTo(int page)
        {
            List<Transform> pages = Pages();
            if (pages.Count == 0)
            {
                return;
            }
            page = Mathf.Clamp(page, 0, pages.Count - 1);
            RectTransform content = scrollRect.content;
            content.position = new Vector3(ContentXCentring(pages[page]), content.position.y, content.position.z);
            lerp = false;
            Report(page);
        }

        /// <summary>
        /// The pages: the content's active children in order. An inactive template child is not
        /// a page.
        /// </summary>
        private List<Transform> Pages()
        {
            List<Transform> pages = new List<Transform>();
            foreach (Transform child in scrollRect.content)
            {
                if (child.gameObject.activeSelf)
                {
                    pages.Add(child);
                }
            }
            return pages;
        }

        /// <summary>
        /// Content x at which the page sits at the view's centre.
        /// </summary>
        private float ContentXCentring(Transform pageObject)
        {
            return scrollRect.content.position.x + (transform.position.x - pageObject.position.x);
        }

        private void Report(int page)
        {
            if (page == reportedPage)
            {
                return;
            }
            reportedPage = page;
            if (onPageChange != null)
            {
                onPageChange(page);
            }
        }
    }
}
