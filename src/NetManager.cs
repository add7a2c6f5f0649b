/*
 * Holds a static instance and sends HTTP requests as WWW coroutines. Share statistics are posted
 * as a form and only logged. The user-info post also drives the red-packet result UI from its JSON
 * reply. The version request compares the server version with StringTable.VERSION and starts a
 * rotating tip text from the returned message. All coroutines run on this component, so disabling
 * or destroying it stops them, including the endless tip loop.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; using LitJson; using DG.Tweening;
public class NetManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several NetManagers exist, the last one to wake wins. Callers in
    /// Start, such as NetWorkCheck, rely on Awake having already run.
    /// </summary>
    public static NetManager instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    ///     分享统计接口
    /// </summary>
    /// <param name="url"></param>
    /// <param name="projectId"></param>
    /// <param name="operateType"></param>
    /// <param name="channel"></param>
    /// <param name="linkAddr"></param>
    public void SendShareCount(string url,string projectId,string operateType,string channel,string linkAddr)
    {
        // These keys become the form field names that ShareCount posts.
        Dictionary<string, string> Data = new Dictionary<string, string>();
        Data.Add("projectId", projectId);
        Data.Add("operateType", operateType);
        Data.Add("channel", channel);
        Data.Add("linkAddr", linkAddr);
        StartCoroutine(ShareCount(url, Data));
    }

    /// <summary>
    ///  保存测试人员的用户信息
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="activityId">活动id</param>
    /// <param name="wxOpenid">用户标示</param>
    /// <param name="wxCity">城市信息</param>
    /// <param name="wxNickName">用户昵称</param>
    public void SendWechatUserInfo(string url, string activityId, string wxOpenid, string wxCity, string wxNickName, string device, string wxUnionid)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("activityId", activityId);
        data.Add("wxOpenid", wxOpenid);
        data.Add("wxCity", wxCity);
        data.Add("wxNickName", wxNickName);
        data.Add("device", device);
        data.Add("wxUnionid", wxUnionid);
        StartCoroutine(GetWeChatMoney(url, data));
    }

    /// <summary>
    /// Posts every dictionary entry as a form field. A transport error hides HongbaoMask and shows
    /// the network error tip. A reply is parsed only when isRedpackActivity is set; otherwise the
    /// mask is left as it is.
    /// </summary>
    private IEnumerator GetWeChatMoney(string url, Dictionary<string, string> Data)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> postArg in Data)
        {
            form.AddField(postArg.Key, postArg.Value);
        }
        using (WWW www = new WWW(url, form))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error: " + www.error);
                UIManagerController.GetInstance.HongbaoMask.SetActive(false);
                UIManagerController.GetInstance.UITipText(StringTable.NET_ERROR);
            }
            else
            {
                Debug.Log("request result :" + www.text);

                if (StringTable.isRedpackActivity)
                {
                    // Parsing expects a status field and, unless status is error, a data object
                    // carrying result.
                    JsonData jsondata = JsonMapper.ToObject(www.text);
                    var uiManager = UIManagerController.GetInstance;
                   // The mask is hidden as soon as a reply is parsed, whatever the result.
                   uiManager.HongbaoMask.SetActive(false);
                    //出错
                    if (jsondata["status"].ToString().Equals("error"))
                    {
                        UIManagerController.GetInstance.UITipText(StringTable.NET_ERROR);
                        Debug.Log("service error status: " + www.text);
                        Debug.Log("url: "+url+" form: "+form);
                    
                        // yield break leaves the using block, so the WWW is disposed here as well.
                        yield break;
                    }

                    // FAIL shows data.msg only; UNCONCERNED shows the amount on panel A; any other
                    // result shows it on panel C, and FINISH also shows data.msg.
                    if (jsondata["data"]["result"].ToString().Equals("FAIL"))
                    {
                        //fail
                        uiManager.UITipText(jsondata["data"]["msg"].ToString());
                    }
                    else if (jsondata["data"]["result"].ToString().Equals("UNCONCERNED"))
                    {
                        //请扫码
                        //receive
                        string redpackAmout = jsondata["data"]["redpackAmout"].ToString();
                        // The amount string is inserted unchanged into rich text with a size-28
                        // unit suffix; for example, 1.88 shows as 1.88 followed by the smaller
                        // unit.
                        uiManager.MoneyTextA.text = "<color=#fad9af>" + redpackAmout + "<size= 28> 元</size></color>";
                        DOTweenAnimation doTween = uiManager.HongbaoB.GetComponent<DOTweenAnimation>();
                        // HongbaoB plays its scaleBack tween by id while the result panel plays
                        // scaleOne.
                        doTween.DORestartById("scaleBack");
                        uiManager.HongbaoA.SetActive(true);
                        DOTweenAnimation doTweenA = uiManager.HongbaoA.GetComponent<DOTweenAnimation>();
                        doTweenA.DORestartById("scaleOne");
                    }
                    else
                    {
                        string redpackAmout = jsondata["data"]["redpackAmout"].ToString();
                        uiManager.MoneyTextC.text = "<color=#fad9af>" + redpackAmout + "<size= 28> 元</size></color>";
                        DOTweenAnimation doTween = uiManager.HongbaoB.GetComponent<DOTweenAnimation>();
                        doTween.DORestartById("scaleBack");
                        uiManager.HongbaoC.SetActive(true);
                        DOTweenAnimation doTweenC = uiManager.HongbaoC.GetComponent<DOTweenAnimation>();
                        doTweenC.DORestartById("scaleOne");

                        //receive or finish
                        if(jsondata["data"]["result"].ToString().Equals("FINISH")){
                            uiManager.UITipText(jsondata["data"]["msg"].ToString());
                        }

                    }
                }
            }
        }
    }

    /// <summary>
    /// 分享统计请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="Data"></param>
    /// <returns></returns>
    private IEnumerator ShareCount(string url, Dictionary<string, string> Data)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> postArg in Data)
        {
            form.AddField(postArg.Key, postArg.Value);
        }
        // The outcome is only logged; nothing in the UI depends on it.
        using (WWW www = new WWW(url, form))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error is :"+www.error);
            }
            else
            {
                Debug.Log("request result :" + www.text);
            }
        }
    }
    public void SendCurrVersion(string url)
    {
        StartCoroutine(CurrVersion(url));
    }
    /// <summary>
    /// GET request whose reply is read for data.android, the latest version, and data.msg, the
    /// tips; each is handled only when present.
    /// </summary>
    private IEnumerator CurrVersion(string url)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error != null)
            {
                Debug.Log("error is :" + www.error);
            }
            else
            {
                JsonData jsondata = JsonMapper.ToObject(www.text);
                if (((IDictionary)jsondata).Contains("data") && jsondata["data"].ToJson().Contains("android") && ((IDictionary)jsondata["data"]).Contains("android"))
                {
                    // Both strings must be two to four dot-separated integers after the leading V,
                    // otherwise System.Version throws and the msg block below is not reached.
                    // Equal versions compare as 0 and show nothing.
                    string version = jsondata["data"]["android"].ToString();

                    // The numbers after the "V" are compared as numbers, so V2.10.0 is newer than V2.3.9.
                    if (new System.Version(StringTable.VERSION.TrimStart('V')).CompareTo(new System.Version(version.TrimStart('V'))) < 0)
                    {
                        UIManagerController.GetInstance.VersionUpPanel.SetActive(true);
                    }
                }
                if (((IDictionary)jsondata).Contains("data") && jsondata["data"].ToJson().Contains("msg") && ((IDictionary)jsondata["data"]).Contains("msg"))
                {
                    string msg = jsondata["data"]["msg"].ToString();
                    // Splits on the full-width semicolon; a message without one yields a single
                    // tip, while A；B yields A and B.
                    string[] msgs = msg.Split('；');
                    if (msgs != null && msgs.Length > 0)
                    {
                        StartCoroutine(MsgTip(msgs));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Shows each tip for 5 s in order and starts over with no end; the loop stops only when this
    /// component's coroutines stop.
    /// </summary>
    IEnumerator MsgTip(string[] msgs)
    {
        while (true)
        {
            for (int i = 0; i < msgs.Length; i++)
            {
                UIManagerController.GetInstance.scanningAlertText.text = msgs[i];
                yield return new WaitForSeconds(5f);
            }
        }
    }
}
