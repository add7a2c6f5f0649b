/*
 * Switches among the guide pages in guideNews by index, where opening one page hides the others.
 * Continuing shows page 2 and the scanning strip. After 3 s, if no object tagged ImageTarget
 * exists, it loads the guide model config and swaps in the loading panel. Closing clears
 * StringTable.isGuide and hides this object.
 */
using UnityEngine;

public class GuideNewManager : MonoBehaviour {
	public GameObject[] guideNews;

	//返回
	public void ClickGuide1()
	{
		OpenGuideIndex (1);
	}
	//继续
	public void ClickGuide2()
	{	
		OpenGuideIndex (2);

        UIManagerController.GetInstance.scaningStrip.SetActive(true);

        // If an ImageTarget is present when the timer fires, nothing changes and page 2 stays up.
        Singleton<TimerMngr>.Instance.Create(() =>
        {
            if (GameObject.FindGameObjectWithTag("ImageTarget") != null)
            {
                return;
            }
            else
            {
                guideNews[2].SetActive(false);
                LoadingData.Instance.LoadingGuideModelConfig();
                UIManagerController.GetInstance.loadingPanel.SetActive(true);
                UIManagerController.GetInstance.scaningStrip.SetActive(false);
                UIManagerController.GetInstance.moreFuncBtn.SetActive(false);
                UIManagerController.GetInstance.helpInfoBtn.SetActive(false);
                StringTable.isScanning = false;

                return;
            }
        }, true).Start(3f);
	}
	//指引
	public void ClickGuide3()
	{
	}
	//点击关闭
	public void ClickGuide4()
	{
		StringTable.isGuide = false;
		this.gameObject.SetActive (false);
	}


	public void OpenGuideIndex(int index)
	{
		// An index outside the array changes nothing; with 3 pages, index 3 is rejected.
		if (index < 0 || index > guideNews.Length - 1) {
			return;
		}

		for (int i = 0; i < guideNews.Length; i++) 
		{
			guideNews [i].SetActive (false);
		}

		guideNews [index].SetActive (true);
	}

	public void OnlyOpenGuideIndex(int index)
	{
		if (index < 0 || index > guideNews.Length - 1) {
			return;
		}

		guideNews [index].SetActive (true);
	}


	public void CloseGuideIndex()
	{
		for (int i = 0; i < guideNews.Length; i++) 
		{
			guideNews [i].SetActive (false);
		}
	}
	public bool ActiveGuide()
	{   
		bool result=false;
		// The loop stops before the last element, so the last page never counts; with 4 pages only
		// indices 0 to 2 are checked.
		for (int i = 0; i < guideNews.Length-1; i++) {
			if (guideNews [i].activeSelf==true) {
				result = true;
			
			}
		}
		return  result;
	}
}
