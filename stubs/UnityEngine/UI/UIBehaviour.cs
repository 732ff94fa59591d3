// Stand-in for Unity's engine (UnityEngine.EventSystems.UIBehaviour): not Unity, only what the game calls.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
