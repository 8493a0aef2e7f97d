// Stand-in for the Unity engine: UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>True while the component is enabled on an active GameObject.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
