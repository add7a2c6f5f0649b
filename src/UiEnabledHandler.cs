/*
 * Keeps one canvas active among a collection: when a current canvas is set, every other canvas in
 * the collection is deactivated, and then the current canvas is activated.
 */
using UnityEngine;
using Vuforia;
using System.Collections.Generic;

class UiEnabledHandler
{
    ICollection<GameObject> CanvasCollection;
    GameObject CurrentCanvas;
    public UiEnabledHandler(ICollection<GameObject> CanvasCollection,GameObject currentCanvas)
    {
        CurrentCanvas = currentCanvas;
        this.CanvasCollection = CanvasCollection;
    }
    public void setCurrentUiEnable()
    {
        // With no current canvas, the method returns and nothing is deactivated.
        if (CurrentCanvas == null)
        {            
            return;
        }
        foreach (GameObject canvas in CanvasCollection)
        {
            if (canvas != CurrentCanvas)
            {
                canvas.SetActive(false);
            }
        }
        CurrentCanvas.SetActive(true);
    }
}
