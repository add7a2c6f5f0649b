/*
 * Sends the app to the scanning page when its button is clicked.
 */
using UnityEngine;

public class GuidePageCanvasManager : MonoBehaviour
{

    public void OnOpenScanningCanvasClick()
    {
        UIManagerController.RedirectToTargetPage(UIManagerController.SCANNING_COMMAND);
    }
}
