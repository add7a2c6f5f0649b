// Stand-in for Vuforia's CameraDevice: keeps the focus mode and the torch state.
using UnityEngine;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        private static readonly CameraDevice instance = new CameraDevice();
        public static CameraDevice Instance { get { return instance; } }
        public FocusMode CurrentFocusMode { get; private set; }
        public bool TorchOn { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            Debug.Log("[Vuforia] focus mode " + mode);
            CurrentFocusMode = mode;
            // This stub always reports success. Vuforia returns false when the device does not
            // support the requested focus mode.
            return true;
        }

        public bool SetFlashTorchMode(bool on)
        {
            TorchOn = on;
            Debug.Log("[Vuforia] torch " + (on ? "on" : "off"));
            return true;
        }
    }
}
