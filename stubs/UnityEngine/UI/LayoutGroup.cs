// Stand-in for Unity's engine (UnityEngine.UI.LayoutGroup, GridLayoutGroup): not Unity; they hold their settings, nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField]
        private Axis m_StartAxis = Axis.Horizontal;

        public Axis startAxis
        {
            get { return m_StartAxis; }
            set { m_StartAxis = value; }
        }
    }
}
