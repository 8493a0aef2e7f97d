using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALLETOR.GuiManager
{
    /// <summary>
    /// Base of every panel and popup that a GuiPanelManager opens and closes by id. Opening
    /// activates the GameObject, calls OnOpened and then StartOpenedAnimation; closing calls
    /// OnWillClosed, then StartClosedAnimation, and deactivates the GameObject once the close
    /// animation has ended.
    /// </summary>
    public class GuiAnimatorControlledByPanel : MonoBehaviour
    {
        /// <summary>
        /// The id the manager knows this panel by ("Main Menu panel", "Shop Popup", ...).
        /// </summary>
        public string id;

        public Animator animator;

        /// <summary>
        /// Animator state played when the panel opens.
        /// </summary>
        public string openAnimationState;

        /// <summary>
        /// Ends the running open or close animation. It is assigned just before each
        /// StartOpenedAnimation/StartClosedAnimation call, so an override may call it at once or
        /// later (for example at the end of its own coroutine).
        /// </summary>
        protected Action onAnmationEnded;

        /// <summary>
        /// Counts opens and closes, so the end of an animation that another open or close has
        /// overtaken changes nothing.
        /// </summary>
        private int transitionNumber;

        /// <summary>
        /// Called by the manager after the panel's GameObject has been activated, before the open
        /// animation starts. The messages are those given to OpenPanel/OpenPopup (may be null).
        /// </summary>
        protected internal virtual void OnOpened(Dictionary<object, object> messages = null)
        {
            // Hook for the panels: the base keeps nothing here, because some panels open without
            // calling it.
        }

        /// <summary>
        /// Called by the manager before the close animation starts. id is what will be shown
        /// instead: the next panel, or for a popup the popup or panel below it.
        /// </summary>
        protected internal virtual void OnWillClosed(string id)
        {
            // Hook for the panels: the base keeps nothing here.
        }

        /// <summary>
        /// Plays the open state. Without an animation clock the state counts as finished at once.
        /// </summary>
        protected virtual void StartOpenedAnimation()
        {
            if (animator != null && !string.IsNullOrEmpty(openAnimationState))
            {
                // Without a normalized time a state that is already playing is not restarted, so
                // a panel that jumped to the end of its open state stays there.
                animator.Play(openAnimationState);
            }
            onAnmationEnded();
        }

        /// <summary>
        /// The panels have no close state, so closing counts as finished at once.
        /// </summary>
        protected virtual void StartClosedAnimation()
        {
            onAnmationEnded();
        }

        /// <summary>
        /// Closes this popup, or this panel when it is the open one.
        /// </summary>
        public void CloseThis()
        {
            GuiPanelManager.Instance.Close(this);
        }

        /// <summary>
        /// Activates the panel, hands it the messages and starts the open animation.
        /// </summary>
        internal void Open(Dictionary<object, object> messages)
        {
            int number = ++transitionNumber;
            gameObject.SetActive(true);
            OnOpened(messages);
            if (number != transitionNumber)
            {
                // OnOpened itself closed or reopened the panel.
                return;
            }
            onAnmationEnded = () => { };
            StartOpenedAnimation();
        }

        /// <summary>
        /// Tells the panel what comes next, runs its close animation (or skips it when immediately
        /// is true) and deactivates it at the end; then onClosed runs.
        /// </summary>
        internal void Close(string nextId, bool immediately, Action onClosed)
        {
            int number = ++transitionNumber;
            OnWillClosed(nextId);
            if (number != transitionNumber)
            {
                // OnWillClosed itself reopened the panel.
                return;
            }
            bool ended = false;
            Action end = () =>
            {
                if (ended || number != transitionNumber)
                {
                    return;
                }
                ended = true;
                gameObject.SetActive(false);
                if (onClosed != null)
                {
                    onClosed();
                }
            };
            if (immediately)
            {
                end();
            }
            else
            {
                onAnmationEnded = end;
                StartClosedAnimation();
            }
        }
    }
}
