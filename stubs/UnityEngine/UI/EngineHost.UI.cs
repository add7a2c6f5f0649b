// Host side of the UI stand-in: pointer clicks and drags as the EventSystem's input module delivers them.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // A tap on a UI object: OnPointerClick on its handlers (a Button invokes onClick when interactable).
        // False when nothing on it handles clicks.
        public static bool Click(GameObject target)
        {
            return ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        // A finger drag on a UI object by (dx, dy) pixels over seconds of game time: OnBeginDrag, then one
        // OnDrag step and one frame per 0.02 s, then OnEndDrag, each sent to the target's handlers.
        public static void DragUI(GameObject target, float dx, float dy, float seconds)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = data.pressPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
            int steps = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.fixedDeltaTime));
            for (int i = 0; i < steps; i++)
            {
                data.delta = new Vector2(dx / steps, dy / steps);
                data.position += data.delta;
                ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
                Frame();
            }
            data.delta = Vector2.zero;
            ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
        }
    }
}
