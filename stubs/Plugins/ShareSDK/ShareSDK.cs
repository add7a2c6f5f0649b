// Stand-in for ShareSDK's Unity component: shares and WeChat sign-in answered by the device stand-in (ShareSDKHost).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo, QZone, WeChat, WeChatMoments, QQ }

    public enum ResponseState { Success, Fail, Cancel }

    public enum ContentType { Auto, Text, Image, Webpage }

    public class ShareContent
    {
        // Every field the app sets, by name, in the order given.
        public readonly Dictionary<string, object> Fields = new Dictionary<string, object>();

        public void SetText(string text) { Fields["text"] = text; }
        public void SetImagePath(string path) { Fields["imagePath"] = path; }
        public void SetTitle(string title) { Fields["title"] = title; }
        public void SetTitleUrl(string url) { Fields["titleUrl"] = url; }
        public void SetSite(string site) { Fields["site"] = site; }
        public void SetSiteUrl(string url) { Fields["siteUrl"] = url; }
        public void SetUrl(string url) { Fields["url"] = url; }
        public void SetShareType(ContentType type) { Fields["shareType"] = type; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;
        public EventHandler authHandler;
        public EventHandler showUserHandler;
        private int reqID;

        // The share sheet answers in a later frame, after the caller has shown its "sharing" notice.
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            // No share sheet or platform app is shown. The outcome is whatever
            // ShareSDKHost.NextState holds, which is Success unless set, and every call is
            // recorded in ShareSDKHost.Shares.
            ResponseState state = ShareSDKHost.NextState;
            ShareSDKHost.NextState = ResponseState.Success;
            var record = new ShareSDKHost.Share(platform, content.Fields, state);
            ShareSDKHost.Shares.Add(record);
            EngineHost.Log("[ShareSDK] share " + record);
            Hashtable result = state == ResponseState.Fail
                ? new Hashtable { { "msg", "share failed" }, { "stack", "ShareSDKHost" }, { "error_code", -1 }, { "error_msg", "share failed" } }
                : new Hashtable();
            return Answer(() => shareHandler, state, platform, result);
        }

        public int Authorize(PlatformType platform)
        {
            EngineHost.Log("[ShareSDK] authorize " + platform + (ShareSDKHost.Account == null ? ": nobody signed in" : ""));
            return Answer(() => authHandler, platform);
        }

        public int GetUserInfo(PlatformType platform)
        {
            EngineHost.Log("[ShareSDK] user info " + platform);
            return Answer(() => showUserHandler, platform);
        }

        private int Answer(System.Func<EventHandler> handler, PlatformType platform)
        {
            Hashtable account = ShareSDKHost.Account;
            // Sign-in and user info both come from ShareSDKHost.Account rather than from the
            // platform. When nobody is signed in, the answer is Cancel with an empty table;
            // otherwise it is Success with a copy of that account table.
            return Answer(handler, account == null ? ResponseState.Cancel : ResponseState.Success, platform,
                account == null ? new Hashtable() : (Hashtable)account.Clone());
        }

        private int Answer(System.Func<EventHandler> handler, ResponseState state, PlatformType platform, Hashtable result)
        {
            int id = ++reqID;
            StartCoroutine(AnswerLater(handler, id, state, platform, result));
            return id;
        }

        private IEnumerator AnswerLater(System.Func<EventHandler> handler, int id, ResponseState state, PlatformType platform, Hashtable result)
        {
            yield return null;
            EventHandler h = handler();
            if (h != null)
            {
                h(id, state, platform, result);
            }
        }
    }

    // Host side: what the device's share sheet and WeChat account answer.
    public static class ShareSDKHost
    {
        public class Share
        {
            public readonly PlatformType Platform;
            public readonly Dictionary<string, object> Fields;
            public readonly ResponseState State;

            public Share(PlatformType platform, Dictionary<string, object> fields, ResponseState state)
            {
                Platform = platform;
                Fields = new Dictionary<string, object>(fields);
                State = state;
            }

            public override string ToString()
            {
                return Platform + " {" + string.Join(", ", Fields.Select(f => f.Key + "=" + f.Value).ToArray()) + "} -> " + State;
            }
        }

        // State of the next share only; it goes back to Success once used.
        public static ResponseState NextState = ResponseState.Success;
        public static readonly List<Share> Shares = new List<Share>();
        // The signed-in account as the user-info table (openid, city, nickname, unionid), or null.
        public static Hashtable Account;

        public static void SignIn(string openid, string city, string nickname, string unionid)
        {
            Account = new Hashtable { { "openid", openid }, { "city", city }, { "nickname", nickname }, { "unionid", unionid } };
        }

        public static void SignOut()
        {
            Account = null;
        }
    }
}
