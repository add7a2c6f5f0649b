/*
 * At start, reports no connection or mobile-data use in the network check panel. Only on other
 * reachability, such as Wi-Fi, does it ask NetManager for the version check, so mobile data skips
 * that check.
 */
using UnityEngine;

public class NetWorkCheck : MonoBehaviour
{

    void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UIManagerController.GetInstance.netWorkCheckPanel.SetActive(true);
            UIManagerController.GetInstance.netWorkCheckText.text = "网络异常，请检查网络后重启软件再试";
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Debug.Log("当前使用的是数据流量");
            UIManagerController.GetInstance.netWorkCheckPanel.SetActive(true);
            UIManagerController.GetInstance.netWorkCheckText.text = "当前使用的是数据流量，为了更好的体验，建议切换WIFI网络";
        }else
            NetManager.instance.SendCurrVersion(StringTable.VersionUpURL);
            
    }
}
