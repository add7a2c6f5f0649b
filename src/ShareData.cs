/*
 * Holds one record of usage counters (scans, photos and per-platform shares) for a project and
 * date, and builds a JSON object from them by string concatenation. ShareDataManager creates,
 * increments and persists these records and joins their JSON into a list.
 */
using UnityEngine;

public class ShareData
{
		//Scan Times
		public int scanTimes ;
		//Take Photo Times
		public int takePhotoTimes;
		//QQ Share Times
		public int QQShareTimes;
		//weChatSession Times
		public int weChatSessionShareTimes;
		//weChatMoment Times
		public int weChatMomentShareTimes;
		//QZone Times
		public int QZoneShareTimes;
		//SinaWeibo Times
		public int SinaWeiboShareTimes;
		//is Update 
		public bool isUpdate;
		//project id
		public string projectId = "0";
		// date
		public string createDate = "2000-01-01 00:00:00";
		public ShareData ()
		{
	
		}
		/// <summary>
		/// Every counter is written as a quoted string, so scanTimes 3 gives "local_scan":"3".
		/// projectId and createDate are inserted as-is, isUpdate is not written, and only the last
		/// pair omits its trailing comma.
		/// </summary>
		public string ToJSONString ()
		{
				string local_scanTimes = "\"local_scan\":\"" + scanTimes + "\",";
				string photoTimes = "\"photo\":\"" + takePhotoTimes + "\",";
				string qqShareTimes = "\"qq_share\":\"" + QQShareTimes + "\",";
				string wechat_session_share = "\"wechat_session_share\":\"" + weChatSessionShareTimes + "\",";
				string wechat_moment_share = "\"wechat_moment_share\":\"" + weChatMomentShareTimes + "\",";
				string qzone_share = "\"qzone_share\":\"" + QZoneShareTimes + "\",";
				string sinaweibo_share = "\"sinaweibo_share\":\"" + SinaWeiboShareTimes + "\"";
				// The moment count is placed before the session count here, the reverse of the
				// field order.
				string userActionData = "\"userActionData\":{" + local_scanTimes + photoTimes + qqShareTimes + wechat_moment_share + wechat_session_share + qzone_share + sinaweibo_share + "}";
				string json = "{\"projectId\":\"" + projectId + "\",";
				json += "\"createDate\":\"" + createDate + "\",";
				json += userActionData + "}";
				return json;
		}
		//Debug
		public void DebugPrint ()
		{
				Debug.Log ("projectId : " + projectId + "");
				Debug.Log ("createDate : " + createDate);
				Debug.Log ("scanTimes : " + scanTimes);
				Debug.Log ("takePhotoTimes : " + takePhotoTimes);
				Debug.Log ("QQShareTimes : " + QQShareTimes);
				Debug.Log ("weChatSessionShareTimes : " + weChatSessionShareTimes);
				Debug.Log ("weChatMomentShareTimes : " + weChatMomentShareTimes);
				Debug.Log ("QZoneShareTimes : " + QZoneShareTimes);
				Debug.Log ("isUpdate : " + isUpdate + "");
				Debug.Log ("ToJSON String : " + ToJSONString ());
		}
}
