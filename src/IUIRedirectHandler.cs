// Receives page redirects and Back through ExecuteEvents (implemented by UIManagerController).
using UnityEngine.EventSystems;

public interface IUIRedirectHandler : IEventSystemHandler
{
    void OnRedirect(UiRedirectEventData data);
    void OnBack();
}
