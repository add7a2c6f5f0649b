/*
 * Plays short sound effects by name from one shared component, where each key maps to its own
 * AudioSource built from a clip under the Resources Audio folder and attached to the manager's
 * GameObject. Callers register a key with AudioSet, then Play or Stop it. The helper methods do
 * both steps for fixed keys, and because AudioSet ignores keys that already exist, repeated calls
 * reuse the same source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
		/// <summary>
		/// Keyed by caller-chosen names rather than clip paths, so two keys could load the same
		/// clip into separate sources.
		/// </summary>
		private Dictionary<string,AudioSource> _audioPool = new Dictionary <string, AudioSource > ();
		
		private static AudioManager _mInstance = null;
		public static AudioManager Instance {
				get{ 
					
						// The first access builds a new GameObject carrying this component, and
						// later accesses return that same instance.
						if (_mInstance == null) {
								GameObject unity = new GameObject ("AudioManager"); 
								_mInstance = unity.AddComponent<AudioManager> ();
				
						}
						return _mInstance;
				}
			
		}
		public void AudioSet (string keyName, string path)
		{
				//Add New Audio Source
				if (!_audioPool.ContainsKey (keyName)) {
						var clip = Resources.Load ("Audio/" + path) as AudioClip;
						var audio = gameObject.AddComponent<AudioSource> ();
						audio.clip = clip; 		
						_audioPool.Add (keyName, audio);
				} else {
						print (keyName + "已存在");
				}
				
		}
		//EFX 
		public void Play (string audioKey, bool isLoop = false, bool isAwake = false)
		{
				// Uses the indexer, so an unregistered key throws KeyNotFoundException, unlike
				// Stop, which quietly ignores unknown keys.
				AudioSource audio = _audioPool [audioKey];
				audio.loop = isLoop; 
				audio.playOnAwake = isAwake; 
				audio.Play (); 
		}
		public void Stop (string key)
		{
				AudioSource audio = null;
				if (_audioPool.TryGetValue (key, out audio)) {
						if (audio != null) {
								audio.Stop ();
						}
				}
		}
		//ClickBtnSoundEffect
		public void ClickBtnSoundEffect ()
		{
				AudioSet ("ClickBtn", "click_Btn");
				Play ("ClickBtn", false, false); 
		}
		//Click Take Photo Btn SoundEffect
		public void ClickTakePhotoBtnSoundEffect ()
		{
				AudioSet ("takePhotoSound", "camera-shutter");
				Play ("takePhotoSound", false, false); 
		}
		//ScanningSoundEffect
		public void ScanningSoundEffect ()
		{
				AudioSet ("ScanningEfx", "WechaRadar");
				Play ("ScanningEfx", false, false); 	
		}
		public void OpenImagePage ()
		{
				string keyName = "openimagepage"; 		//对应的名字
				AudioSet (keyName, "button");
				Play (keyName, false, false);
		}
		public void ClickHudie ()
		{
				String key = "clickhudie";   
				AudioSet (key, "touch_CY");
				Play (key);
		
				string keyName2 = "diban"; 		//对应的名字
				AudioSet (keyName2, "mechanic_02");
				Play (keyName2, false, false);
		
				String key3 = "onebank";   
				AudioSet (key3, "Butterfly_EffectSound");
				Play (key3);
		}
		public void StopHudie ()
		{				
				Stop ("onebank");
				Stop ("diban");
						
		}
}
