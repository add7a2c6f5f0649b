// Stand-in for FingerGestures (touch gesture recognizers): the host's drag, two-finger drag and pinch reach the target as OnDrag / OnTwoFingerDrag / OnPinch.
using UnityEngine;

public class DragGesture
{
    public Vector2 Position;
    // Movement since the last report, in pixels.
    public Vector2 DeltaMove;
}

public class PinchGesture
{
    public Vector2 Position;
    // Change of the fingers' gap since the last report, in pixels.
    public float Delta;
}

public static class FingerGestures
{
    public static float Centimeters(this float pixels)
    {
        float dpi = Screen.dpi > 0 ? Screen.dpi : 160f;
        return pixels / dpi * 2.54f;
    }
}

public static class FingerGesturesHost
{
    public static void Drag(GameObject target, float dx, float dy)
    {
        Send(target, "OnDrag", new DragGesture { Position = Center(), DeltaMove = new Vector2(dx, dy) });
    }

    public static void TwoFingerDrag(GameObject target, float dx, float dy)
    {
        Send(target, "OnTwoFingerDrag", new DragGesture { Position = Center(), DeltaMove = new Vector2(dx, dy) });
    }

    public static void Pinch(GameObject target, float delta)
    {
        Send(target, "OnPinch", new PinchGesture { Position = Center(), Delta = delta });
    }

    private static Vector2 Center()
    {
        return new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    private static void Send(GameObject target, string message, object gesture)
    {
        EngineHost.Log("[FingerGestures] " + message + " to " + target.name);
        target.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
    }
}
