// Stand-in for the NativeAlert plug-in: an Android dialog the host answers; its buttons come back through NativeAlertListener.
using System;
using UnityEngine;

namespace NativeAlert
{
    public static class AndroidNativeAlert
    {
        // A dialog with a single "OK" button.
        public static void ShowAlert(string title, string message)
        {
            AlertHost.Show(title, message, new[] { "OK" });
        }

        public static void ShowAlert(string title, string message, string negativeButton, string positiveButton)
        {
            AlertHost.Show(title, message, new[] { negativeButton, positiveButton });
        }
    }

    // The plug-in's answers: onFinish with the pressed button's label, onCancel when the dialog is dismissed.
    public static class NativeAlertListener
    {
        public static event Action<string> onFinish;
        public static event Action onCancel;

        // Delivered on the main thread at the next frame, as the plug-in's message to Unity is.
        internal static void Finish(string label) { EngineHost.Post(() => onFinish?.Invoke(label)); }
        internal static void Cancel() { EngineHost.Post(() => onCancel?.Invoke()); }
    }

    public sealed class Alert
    {
        public string Title, Message;
        public string[] Buttons;
    }

    // Host side (the start and tests): the dialog on screen and the user's answer to it.
    public static class AlertHost
    {
        public static Alert Current { get; private set; }

        internal static void Show(string title, string message, string[] buttons)
        {
            Current = new Alert { Title = title, Message = message, Buttons = buttons };
            Debug.Log("[NativeAlert] " + title + ": " + message + " [" + string.Join("] [", buttons) + "]");
        }

        // Presses the button with this label; false when no dialog shows it.
        public static bool Press(string label)
        {
            if (Current == null || Array.IndexOf(Current.Buttons, label) < 0)
            {
                return false;
            }
            Current = null;
            Debug.Log("[NativeAlert] pressed " + label);
            NativeAlertListener.Finish(label);
            return true;
        }

        // Dismisses the dialog (Back or a touch outside it); false when none shows.
        public static bool Cancel()
        {
            if (Current == null)
            {
                return false;
            }
            Current = null;
            Debug.Log("[NativeAlert] cancelled");
            NativeAlertListener.Cancel();
            return true;
        }
    }
}
