/*
 * Event data that carries a UI object name along with the event system it was raised on.
 */
using UnityEngine.EventSystems;

public class UiRedirectEventData : BaseEventData
{
    public UiRedirectEventData(EventSystem eventSystem,string ObjectName)
        : base(eventSystem)
    {
        this.UiName = ObjectName;
    }
    public string UiName { get; set; }
}
