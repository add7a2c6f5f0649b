/*
 * Runs a slide-in panel of link buttons that UIManagerController holds. Opening it restarts the
 * panel's "move" tween and turns MaskBtn on after 0.5 s. Tapping the mask restarts "moveBack",
 * hides the mask at once and turns the panel off after another 0.5 s. Each of the five button
 * handlers opens a fixed StringTable link and logs that same link through NetManager.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class GifLinkBtnPanel : MonoBehaviour {
    public List<Image>  listImages;
    public GameObject MaskBtn;

    /// <summary>
    /// Hides every image in listImages. With bClear true, each sprite is set to null first; the
    /// default keeps the sprites, so the images can be shown again unchanged.
    /// </summary>
    public void SetGifBtnEnableAndClear(bool bClear = false)
    {
        for (int i = 0; i < listImages.Count; i++)
        {
            if (bClear)
            {
                listImages[i].sprite = null;
            }
            listImages[i].gameObject.SetActive(false);
        }
    }
    public void OnLinkBtnClick()
    {
        UIManagerController.GetInstance.GifButtonPanel.SetActive(true);
        DOTweenAnimation anim = UIManagerController.GetInstance.GifButtonPanel.GetComponent<DOTweenAnimation>();
        anim.DORestartById("move");
        // MaskBtn stays off until the timer fires, so it cannot be tapped during the first 0.5 s
        // of the slide.
        Singleton<TimerMngr>.Instance.Create(() =>
        {
            MaskBtn.SetActive(true);
        }, true).Start(0.5f);
    }
    public void OnLinkMaskBtnClick()
    {
        DOTweenAnimation anim = UIManagerController.GetInstance.GifButtonPanel.GetComponent<DOTweenAnimation>();
        anim.DORestartById("moveBack");
        MaskBtn.SetActive(false);
        // The panel stays active for 0.5 s so that the moveBack tween can play before the object
        // is turned off.
        Singleton<TimerMngr>.Instance.Create(() => 
        {
            UIManagerController.GetInstance.GifButtonPanel.SetActive(false);
        }, true).Start(0.5f);
        
    }

    public void OnClickBtn0()
    {
        UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.GifButtonLink_0);
        // Logs to the operLog URL with ScanningProjectID, the LINK type, an empty string and the
        // link that was just opened.
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "LINK", string.Empty, StringTable.GifButtonLink_0);
    }

    public void OnClickBtn1()
    {
        UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.GifButtonLink_1);
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "LINK", string.Empty, StringTable.GifButtonLink_1);
    }

    public void OnClickBtn2()
    {
        UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.GifButtonLink_2);
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "LINK", string.Empty, StringTable.GifButtonLink_2);
    }
    public void OnClickBtn3()
    {
        UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.GifButtonLink_3);
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "LINK", string.Empty, StringTable.GifButtonLink_3);
    }
    public void OnClickBtn4()
    {
        UIManagerController.GetInstance.OpenWebLinkBtn(StringTable.GifButtonLink_4);
        NetManager.instance.SendShareCount(StringTable.BaseURL + "operLog", StringTable.ScanningProjectID, "LINK", string.Empty, StringTable.GifButtonLink_4);
    }
}
