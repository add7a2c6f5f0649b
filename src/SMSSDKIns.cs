/*
 * Wraps the SMS SDK component on the same object. Start sets the static instance, initialises the
 * SDK with that component's own key and secret, and registers this object as the handler.
 * SendMessageCode requests a code at most once per 2 s window. onComplete and onError receive the
 * SDK callbacks, keep the response text in result and log it.
 */
using cn.SMSSDK.Unity;
using UnityEngine;

public class SMSSDKIns : MonoBehaviour, cn.SMSSDK.Unity.SMSSDKHandler
{
    public static SMSSDKIns instance = null;
    public SMSSDK smssdk;
    public UserInfo userInfo;

    string result;
    private bool _sendInterval = true;
	// Use this for initialization
	void Start ()
    {
        instance = this;
	    smssdk = gameObject.GetComponent<SMSSDK>();
        smssdk.init(smssdk.appKey, smssdk.appSerect, false);
	    userInfo = new UserInfo();
	    smssdk.setHandler(this);
	}

    public void SendMessageCode(string numb,string zone,CodeType type = CodeType.CodeTypeSms)
    {
        // Only getCode is guarded, but every call clears the flag and schedules a reset. For
        // example, a call at 0 s sends, one at 1 s is dropped, and the reset at 2 s from the first
        // call lets sending happen again.
        if (_sendInterval)
            smssdk.getCode(type, numb, zone);
        _sendInterval = false;
        Invoke("ResetSendInterval", 2f);
    }
    void ResetSendInterval()
    {
        _sendInterval = true;
    }

    public void onComplete(int action, object resp)
    {
        ActionType curAction = ((ActionType)action);
        // A null response leaves result holding the previous text.
        if (resp != null)
        {
            result = resp.ToString();
        }
        if (curAction == ActionType.ActionTypeIsSupportCountry)
        {
            // Each branch casts resp straight to string and only logs it, tagged by the action
            // type.
            string oneString = (string)resp;
            Debug.Log("isSmart :" + oneString);
        }
        else if (curAction == ActionType.ActionTypeGetVersion)
        {
            string versionString = (string)resp;
            Debug.Log("version :"+ versionString);
            print("Demo*version*********" + versionString);
        }
        else if (curAction == ActionType.ActionTypeGetZone)
        {
            string zoneString = (string)resp;
            Debug.Log("zoneString :" + zoneString);
        }
        else if (curAction == ActionType.ActionTypeGetFriends)
        {
            string friendsString = (string)resp;
            Debug.Log("friendsString :" + friendsString);
        }
        else if (curAction == ActionType.ActionTypeVerificationCode)
        {
            string commitCodeString = (string)resp;
            Debug.Log("commitCodeString :" +commitCodeString);
        }
        else if (curAction == ActionType.ActionTypeSubmitUserInfo)
        {
            string submitString = (string)resp;
            Debug.Log("submitString :" + submitString);
        }
        else if (curAction == ActionType.ActionTypeShowRegisterView)
        {
            string showView = (string)resp;
            Debug.Log("showRegisterView :" + showView);
        }
        else if (curAction == ActionType.ActionTypeShowContractFriendsView)
        {
            string showView = (string)resp;
            Debug.Log("showContractFriendsView :" + showView);
        }
    }

    public void onError(int action, object resp)
    {

        Debug.Log("Error :" + resp);
        result = resp.ToString();
        Debug.LogError("action:" +action+ "error :" + result);
    }
}
