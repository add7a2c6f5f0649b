/*
 * Counts user actions per project and date in a local save file, keeping one ShareData record per
 * key plus a list of every key recorded. Each add method joins project id and date into a key,
 * registers it in the key list, loads the existing record or starts a new one, increments one
 * counter and writes the record back. LoadLocalShareData then reads every listed record in list
 * order, and the static ShareDataJSON turns such a list into one JSON document. Every step reloads
 * the file from filePath and saves at once, so no state is held between calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using Assets.Scripts.Serialization;
using System.IO;


public class ShareDataManager
{
		public  ShareDataManager ()
		{
	
		}
		private string fileName = "ralnorixsharedatafile";
		private string keyCollectionKey = "keyCollectionKey";
		/// <summary>
		/// Load reads from this full path, while new SaveData objects are built from the bare
		/// fileName.
		/// </summary>
		private string filePath = Application.persistentDataPath+"/ralnorixsharedatafile.uml";
		private void addKey (string key)
		{
				Debug.Log ("add date key 1: " + key);
				// Handles three cases: no file yet, a file whose key list is empty, or a file that
				// already has keys; a key already in the list is not added twice.
				if (File.Exists (filePath)) {
						SaveData saveData = SaveData.Load (filePath);
						ArrayList keys = saveData.GetValue<ArrayList> (keyCollectionKey);
						if (keys.Count <= 0) {
								Debug.Log ("add date key 2: " + key);
								// Builds a fresh SaveData instead of adding to the loaded one, so
								// only the new one-key list is put into it before saving.
								saveData = new SaveData (fileName);
								ArrayList list = new ArrayList ();
								list.Add (key);
								saveData [keyCollectionKey] = list;
								saveData.Save ();
						} else {
								Debug.Log ("add date key 3: " + key);
								if (!keys.Contains (key)) {
										Debug.Log ("add date key 4: " + key);
										keys.Add (key);
										saveData [keyCollectionKey] = keys;
										saveData.Save ();
								}
						}
				} else {
						Debug.Log ("add date key 5: " + key);
						SaveData saveData = new SaveData (fileName);
						ArrayList list = new ArrayList ();
						list.Add (key);
						saveData [keyCollectionKey] = list;
						saveData.Save ();
				}

		}
		private ArrayList allKeys ()
		{
				SaveData saveData = SaveData.Load (filePath);
				ArrayList keys = saveData.GetValue<ArrayList> (keyCollectionKey);
				// Each key is logged, and the list is returned as stored, in the order addKey
				// appended the keys.
				foreach (string key in keys) {
						Debug.Log (key);
				}
				return keys;
		}
		private void deleteKeys (ArrayList keys)
		{
				SaveData saveData = SaveData.Load (filePath);
				ArrayList local_keys = saveData.GetValue<ArrayList> (keyCollectionKey);
				// ArrayList.Remove drops only the first occurrence of each given key, and keys not
				// in the stored list are skipped.
				foreach (string key in keys) {
						local_keys.Remove (key);
				}
				// The reduced list is saved through a new SaveData holding only that list.
				saveData = new SaveData (fileName);
				saveData [keyCollectionKey] = local_keys;
				saveData.Save ();
		}

		private ShareData ShareData (string key)
		{
				SaveData saveData = SaveData.Load (filePath);
				// Returns null when the key has no stored record; a record that is found is also
				// logged through DebugPrint.
				if (saveData.HasKey (key)) {		
						ShareData shareData = saveData.GetValue<ShareData> (key);
						shareData.DebugPrint ();
						return shareData;
				}
				return null;
		}
		private Boolean isShareDataExist (string key)
		{
				// Loads the record only to test for it, so the add methods read the file twice
				// when the key already exists.
				ShareData shareData = this.ShareData (key);
				if (shareData == null) {
						return false;
				} else {
						return true;
				}
				
		}
		private void updateShareData (ShareData shareData, string key)
		{
				// Read-modify-write: loads the current file, replaces or adds this one key, and
				// saves.
				SaveData saveData = SaveData.Load (filePath);
				saveData [key] = shareData;
				saveData.Save ();
		}
		//read local data
		public ArrayList LoadLocalShareData ()
		{
				ArrayList _allKeys = allKeys ();
				ArrayList shareDatas = new ArrayList ();
				SaveData saveData = SaveData.Load (filePath);
				Debug.Log (saveData);
				// Reads each record from the single SaveData loaded above rather than reloading
				// the file for every key.
				foreach (string key in _allKeys) {
						Debug.Log ("LoadLocalShareData key: " + key);
						ShareData shareData = saveData.GetValue<ShareData> (key);
						shareDatas.Add (shareData);
				}
				return shareDatas;
		}
		//QQ Share Times ++
		public void addQQShareTimes (string projectId, string date)
		{
				// For example, projectId "7" and date "d1" give key "7d1", and the key is
				// registered before the record is written.
				string key = projectId + date;
				addKey (key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.QQShareTimes++;
						updateShareData (shareData, key);
				} else {
						ShareData shareData = new ShareData ();
						shareData.projectId = projectId;
						shareData.createDate = date;
						// A new record starts at zero, so the first action stores a count of 1.
						shareData.QQShareTimes++;
						updateShareData (shareData, key);
				}
				
		}
		//Scan Times ++
		public 	void addScanTimes (string projectId, string date)
		{
				string key = projectId + date;
				addKey (key);
				Debug.Log("add Scan Times" + key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.DebugPrint ();
						shareData.scanTimes++;
						updateShareData (shareData, key);
				} else {
					ShareData shareData = new ShareData ();
					shareData.projectId = projectId;	
					shareData.createDate = date;
					shareData.scanTimes++;
					updateShareData (shareData, key);
				}
		}
		//Take Photo Times ++
		public void addTakePhotoTimes (string projectId, string date)
		{
				
				string key = projectId + date;
				addKey (key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.takePhotoTimes++;
						updateShareData (shareData, key);
				} else {
						ShareData shareData = new ShareData ();
						shareData.projectId = projectId;
						shareData.createDate = date;
						shareData.takePhotoTimes++;
						updateShareData (shareData, key);
				}
		}
		public void addWeChatSessionShareTimes (string projectId, string date)
		{
				string key = projectId + date;
				addKey (key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.weChatSessionShareTimes++;
						updateShareData (shareData, key);
				} else {
						ShareData shareData = new ShareData ();
						shareData.projectId = projectId;
						shareData.createDate = date;
						shareData.weChatSessionShareTimes++;
						updateShareData (shareData, key);
				}
		}
		public void addWeChatMomentShareTimes (string projectId, string date)
		{
				string key = projectId + date;
				addKey (key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.weChatMomentShareTimes++;
						updateShareData (shareData, key);
				} else {
						ShareData shareData = new ShareData ();
						shareData.projectId = projectId;
						shareData.createDate = date;
						shareData.weChatMomentShareTimes++;
						updateShareData (shareData, key);
				}
		}
		public void addQZoneShareTimes (string projectId, string date)
		{
				string key = projectId + date;
				addKey (key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.QZoneShareTimes++;
						updateShareData (shareData, key);
				} else {
						ShareData shareData = new ShareData ();
						shareData.projectId = projectId;
						shareData.createDate = date;
						shareData.QZoneShareTimes++;
						updateShareData (shareData, key);
				}			
		}
		//sina weibo ++
		public void addSinaWeiboTimes (string projectId, string date)
		{
		string key = projectId + date;
				addKey (key);
				if (isShareDataExist (key)) {
						ShareData shareData = this.ShareData (key);
						shareData.SinaWeiboShareTimes++;
						updateShareData (shareData, key);
				} else {
						ShareData shareData = new ShareData ();
						shareData.projectId = projectId;
						shareData.createDate = date;
						shareData.SinaWeiboShareTimes++;
						updateShareData (shareData, key);
				}
		}
	
	
		//static Method 
		public static string ShareDataJSON (ArrayList shareDatas)
		{
				string json = "{\"statisticsDataList\":[";
				int count = shareDatas.Count;
				// Commas go between items only, so an empty list yields {"statisticsDataList":[]},
				// and any element that is not a ShareData throws on the cast.
				for (int i = 0; i < count; i++) {
						ShareData shareData = (ShareData)shareDatas [i];
						if (i == count - 1) {
								json += shareData.ToJSONString ();
						} else {      
								json += shareData.ToJSONString () + ",";
						}
				}
				json += "]}";
				Debug.Log("C H B : "+json);
				return json;
		}
}
