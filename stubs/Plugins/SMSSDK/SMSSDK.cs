// Stand-in for the SMSSDK verification-code service: getCode records the request and reports it sent.
using System.Collections.Generic;
using UnityEngine;

namespace cn.SMSSDK.Unity
{
    public enum CodeType { CodeTypeSms, SpeechCode }

    public enum ActionType
    {
        ActionTypeGetCode, ActionTypeIsSupportCountry, ActionTypeGetVersion, ActionTypeGetZone, ActionTypeGetFriends,
        ActionTypeVerificationCode, ActionTypeSubmitUserInfo, ActionTypeShowRegisterView, ActionTypeShowContractFriendsView
    }

    public interface SMSSDKHandler
    {
        void onComplete(int action, object resp);
        void onError(int action, object resp);
    }

    public class UserInfo
    {
    }

    public class SMSSDK : MonoBehaviour
    {
        public string appKey;
        public string appSerect;
        private SMSSDKHandler handler;
        private bool ready;

        public void init(string appKey, string appSecret, bool isWarn)
        {
            ready = true;
        }

        public void setHandler(SMSSDKHandler handler)
        {
            this.handler = handler;
        }

        // The code itself is checked by the app's backend; the service only reports it sent.
        public void getCode(CodeType type, string phoneNumber, string zone)
        {
            string request = type + " " + phoneNumber + " " + zone;
            SMSSDKHost.Requests.Add(request);
            EngineHost.Log("[SMSSDK] getCode " + request);
            if (handler == null)
            {
                return;
            }
            if (ready)
            {
                handler.onComplete((int)ActionType.ActionTypeGetCode, "{\"status\":200,\"phone\":\"" + phoneNumber + "\",\"zone\":\"" + zone + "\"}");
            }
            else
            {
                handler.onError((int)ActionType.ActionTypeGetCode, "{\"status\":0,\"description\":\"SMSSDK not initialised\"}");
            }
        }
    }

    public static class SMSSDKHost
    {
        // One "type phone zone" line per code request, e.g. "SpeechCode 13800000000 86".
        public static readonly List<string> Requests = new List<string>();
    }
}
