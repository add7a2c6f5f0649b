/*
 * On the first frame of a single touch, raycasts from the main camera and checks the hit object's
 * name. For hudie01 to hudie04 it plays a sound, switches to the image page and raises
 * OpenImagePage with index 0 to 3. Taps are ignored while the share preview, share video or image
 * page is open.
 */
using UnityEngine;

public class ButtonImage_Instance : MonoBehaviour
{
    private void Update()
    {
        // Exactly one touch is required; two or more fingers do nothing.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                //如果分享页被激活，return
                if (UIManagerController.GetInstance.SharePreviewPanel.activeSelf || UIManagerController.GetInstance.ShareVideoPanel.activeSelf || UIManagerController.GetInstance.ImagePagePanel.activeSelf)
                {
                    return;
                }
                // The ray starts at Input.mousePosition, not at the touch's own position.
                Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();
                //机位和点的检测射线
                if (Physics.Raycast(r, out hit, Mathf.Infinity))
                {
                    Transform hitTransform = hit.transform;
                    // Matched by exact object name, so a renamed scene object no longer responds.
                    switch (hitTransform.name) //点到哪个点
                    {
                        case "hudie01":
                            {
                                AudioManager.Instance.OpenImagePage();
                                UIManagerController.RedirectToTargetPage(UIManagerController.IMAGEPAGE_COMMAND);
                                // The index follows the name's number minus one: hudie01 gives 0,
                                // hudie04 gives 3.
                                EventManager<int>.TriggerEvent(EventType.OpenImagePage, 0);
                            }
                            break;
                        case "hudie02":
                            {
                                AudioManager.Instance.OpenImagePage();
                                UIManagerController.RedirectToTargetPage(UIManagerController.IMAGEPAGE_COMMAND);
                                EventManager<int>.TriggerEvent(EventType.OpenImagePage, 1);
                            }
                            break;
                        case "hudie03":
                            {
                                AudioManager.Instance.OpenImagePage();
                                UIManagerController.RedirectToTargetPage(UIManagerController.IMAGEPAGE_COMMAND);
                                EventManager<int>.TriggerEvent(EventType.OpenImagePage, 2);
                            }
                            break;
                        case "hudie04":
                            {
                                AudioManager.Instance.OpenImagePage();
                                UIManagerController.RedirectToTargetPage(UIManagerController.IMAGEPAGE_COMMAND);
                                EventManager<int>.TriggerEvent(EventType.OpenImagePage, 3);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
