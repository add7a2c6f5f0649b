/*
 * On the first frame of a single touch, raycasts from the main camera and reads the name of the
 * hit object's parent. For button0 to button5 it opens the matching StringTable link and reports
 * the tap to the operLog endpoint. Any other hit only logs a message.
 */
using UnityEngine;

public class ButtonLink_Instance : MonoBehaviour 
{
    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();
                //机位和点的检测射线
                if (Physics.Raycast(r, out hit, Mathf.Infinity))
                {
                    Transform hitTransform = hit.transform;
                    Debug.LogError(hitTransform.parent.name);
                    string link =string.Empty;
                    // The collider sits on a child, so the parent's name identifies which button
                    // was tapped.
                    switch (hitTransform.parent.name) //点到哪个点
                    {
                        case "button0":
                            {
                                UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.ImageButtonLink_0);
                                // Kept in link so the logged value is the same address that was
                                // opened.
                                link=StringTable.ImageButtonLink_0;
                                // Logs under BaseURL's operLog with the project ID, operation type
                                // "LINK", an empty field and the opened link.
                                NetManager.instance.SendShareCount(StringTable.BaseURL+"operLog",StringTable.ScanningProjectID,"LINK",string.Empty,link);
                            }
                            break;
                        case "button1":
                            {
                                UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.ImageButtonLink_1);
                                link=StringTable.ImageButtonLink_1;
                                NetManager.instance.SendShareCount(StringTable.BaseURL+"operLog",StringTable.ScanningProjectID,"LINK",string.Empty,link);
                            }
                            break;
                        case "button2":
                            {
                                UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.ImageButtonLink_2);
                                link=StringTable.ImageButtonLink_2;
                                NetManager.instance.SendShareCount(StringTable.BaseURL+"operLog",StringTable.ScanningProjectID,"LINK",string.Empty,link);
                            }
                            break;
                        case "button3":
                            {
                                UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.ImageButtonLink_3);
                                link=StringTable.ImageButtonLink_3;
                                NetManager.instance.SendShareCount(StringTable.BaseURL+"operLog",StringTable.ScanningProjectID,"LINK",string.Empty,link);
                            }
                            break;
                        case "button4":
                            {
                                UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.ImageButtonLink_4);
                                link=StringTable.ImageButtonLink_4;
                                NetManager.instance.SendShareCount(StringTable.BaseURL+"operLog",StringTable.ScanningProjectID,"LINK",string.Empty,link);
                            }
                            break;
                        case "button5":
                            {
                                UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.ImageButtonLink_5);
                                link=StringTable.ImageButtonLink_5;
                                NetManager.instance.SendShareCount(StringTable.BaseURL+"operLog",StringTable.ScanningProjectID,"LINK",string.Empty,link);
                            }
                            break;
                        default:
                            Debug.Log("没点到图片按钮");
                            break;
                    }
                }
            }
        }
    }
}
