// Stand-in for the UnityEngine.UI (uGUI) pieces the game names: Button with a working onClick, GraphicRaycaster; own code written from the game's calls.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public bool interactable { get; set; } = true;
    }

    /// <summary>Input blocking switch only (uGUI is not drawn).</summary>
    public class GraphicRaycaster : Behaviour
    {
    }
}
