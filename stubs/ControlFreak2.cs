// Stand-in for the ControlFreak2 touch-control asset, which cannot be had here.
using UnityEngine;

namespace ControlFreak2
{
    public class TouchControlPanelUnityUiAddOn : MonoBehaviour { }

    public class TouchTrackPad : MonoBehaviour
    {
        public bool hidden;
        public void HideControl(bool immediate) => hidden = true;
        public void ShowControl(bool immediate) => hidden = false;
    }
}
