// Stand-in for UnityEngine.UIElements.UIDocument and RuntimePanelUtils (Unity 6 API), limited to the members
// TankBattles calls. Plain stand-in: the document's root is attached to a screen-sized runtime panel (no panel
// settings, no UXML/USS, scale 1); nothing is drawn. Destroying its GameObject detaches the root.
using UnityEngine;

namespace UnityEngine.UIElements
{
    public class UIDocument : MonoBehaviour
    {
        private Panel _panel;

        /// <summary>The root of the document, attached to its panel (sized to the screen, see VisualElement.layout).</summary>
        public VisualElement rootVisualElement => (_panel ?? (_panel = new Panel())).visualTree;

        internal override void OnStandInDestroy()
        {
            _panel?.Dispose();
        }
    }

    public static class RuntimePanelUtils
    {
        /// <summary>Panel scale is 1 and the code flips y itself: the point is returned unchanged.</summary>
        public static Vector2 ScreenToPanel(IPanel panel, Vector2 screenPosition) => screenPosition;
    }
}
