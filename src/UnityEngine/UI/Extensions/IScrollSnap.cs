/*
 * Internal paging contract: change page, toggle lerping, read the current page, and start a screen
 * change.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }
}
