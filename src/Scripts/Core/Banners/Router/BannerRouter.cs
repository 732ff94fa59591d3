/*
 * Keeps a list of banner pictures described by a tab-separated table from the server, and reports
 * player events back to that server. On start it restores the cached file list from PlayerPrefs
 * and queues a FIRST or LOGIN event. Queued events go out in one POST after a 10 second delay, and
 * a reply longer than five characters is parsed as the new table. Pictures that finish loading
 * join the banner list and raise Updated, and a countdown in Update may queue the quit window.
 */
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

using Mimenia.SDK.Networking;
using Mimenia.SDK.Notifies;
using Mimenia.SDK.Config;
using Mimenia.SDK.PushNotification;
using Mimenia.SDK.Analytics;
using Mimenia.SDK.GUI;
using Mimenia.SDK.GUI.Localization;
using Mimenia.SDK.SocialPlatforms;
using Mimenia.SDK.Tools;
using System.Collections;
using System;

namespace Mimenia.SDK.BannerRouter
{
	/// <summary>
	/// The class is to control and display banners from managment
	/// Класс для прослушки и показа сообщений из управлялки.
	/// </summary>
	public class BannerRouter : MonoBehaviour {

		public static BannerRouter instance;

		private static string _serverAddress = null;
		/// <summary>
		/// Built once from the configured URL, platform and bundle identifier, then cached.
		/// </summary>
		private static string serverAddress
		{
			get
			{
				if(string.IsNullOrEmpty(_serverAddress)) {
					_serverAddress = BannerRouterConfig.serverURL + BundleManager.platform.ToString ()+"/"+CurrentBundle.identifier+"/index4.php";
				}
				return _serverAddress;
			}
		}


		FileLoader files;
		LoadedFile config;
			
		List<LoadedFile> _banners = new List<LoadedFile>();

		public static Action<bool> Updated;

		private bool isFirstLoad = true;

		/// <summary>
		/// Seconds until the next banner check; float.MaxValue means the countdown is off.
		/// </summary>
		private static float _timer = float.MaxValue;
		/// <summary>
		/// Sets 300 seconds only when the countdown is off, so a running countdown keeps its
		/// remaining time (120 stays 120).
		/// </summary>
		public static void ResetTimer(){
			if(_timer>10000f) {_timer = 300f;}
		}
		void Update()
		{

			_timer -= Time.deltaTime;
			// On expiry the countdown is switched off and the check runs only for an active player
			// at level 4 or above; otherwise it restarts at 300 seconds.
			if(_timer<0f) {

				if(Player.Current!=null && Player.Current.level>=4 && Player.Active.IsCurrent()) {
					_timer = float.MaxValue;
					ShowBannerQueyed ();
				} else {
					ResetTimer ();
				}
			}
		}

		public void ShowBannerQueyed(){
			
			// With the Window restriction set, the quit window is queued after a timeout; without
			// it the countdown restarts.
			if(GameCamera.GetRestrictions ().HasFlag (PauseRestrictions.Window))
			{
				this.CallTimeout (()=>{
					GUIManager.Instance.CallInQueue (()=>{	
						QuitWindow.Show(openBanner:false);
					},false);
				});

			} else {
				ResetTimer();
			}
		}

		private static Coroutine _coroutine;

		void Awake()
		{
			// A second router object destroys itself, so only the first owns the files and the
			// event queue.
			if (instance == null) {

				DontDestroyOnLoad (this.gameObject);
				instance = this;


				files = new FileLoader ("twist",this, serverAddress);
			} else {
				Destroy (this.gameObject);
				return;
			}

		}

		void Start()
		{
			// Must run before getFile so the cached list and isFirstLoad are restored; an empty
			// cache sends FIRST, otherwise LOGIN.
			Deserialize();

			config = files.getFile ("config",FileType.SETTINGS);
			
			if(isFirstLoad)	{
				SetEvent (RouterEvent.FIRST);
			}else{
				SetEvent(RouterEvent.LOGIN);
			}


		}

		void OnEnable()
		{
			if(Player.Current.level<5 || Player.Current.IsDateChanged || Player.Current.IsDateChangedNow) {
				ResetTimer();
			}
		}

		void OnDisable()
		{
			// Sends any queued events at once instead of waiting for the delayed send.
			SetEvent(RouterEvent.NONE);
		}


		/// <summary>
		/// Events waiting to be sent, one value per event type because the dictionary is keyed by
		/// event.
		/// </summary>
		private static Dictionary<RouterEvent,string> _events = new Dictionary<RouterEvent, string>();

		/// <summary>
		/// Turns one table row into a picture file; headers match cells by position after trimming
		/// and lowercasing, and trimming also drops a trailing carriage return.
		/// </summary>
		private  void prepareFiled(string[]columns,string[]data){

			string name = string.Empty;
			string checksum = string.Empty;
			string link = string.Empty; 
			string art = string.Empty;
			string perc = string.Empty; 
			string time = string.Empty;

			if(columns!=null && data!=null && columns.Length==data.Length)
			{
				for(int i=0;i<columns.Length;i++)
				{
					switch(columns[i].Trim().ToLower())
					{
					case "name":
						name = data[i].Trim();break;
					case "checksum":
						checksum = data[i].Trim();break;
					case "link":
						link = data[i].Trim();break;
					case "art":
						art = data[i].Trim();break;
					case "perc":
						perc = data[i].Trim();break;
					case "time":
						time = data[i].Trim();break;
					}
				}
			}else if(data!=null && data.Length>0)
			{
				string s = string.Empty;
				bool hasCont = false;
				foreach(string o in data)
				{
					s+= o+"|";
					if(!string.IsNullOrEmpty(o)) hasCont = true;
					
				}
				if(hasCont)
					Debug.LogError("error parcing "+s);
				return;
			}

			// name, checksum, link and art are required; perc and time are optional.
			if(string.IsNullOrEmpty(name)) return;
			
			if(string.IsNullOrEmpty(checksum)) 
				return;
			if(string.IsNullOrEmpty(link)) 
				return;
			if(string.IsNullOrEmpty(art))
				return;

			LoadedFile file = files.getFile (checksum, FileType.PICTURE);

			// Files are keyed by checksum; a file whose stored check differs is cleared and
			// pointed at the art URL.
			if(file.check!=checksum ) {
				file.Clear();
				file.url = art;
			}
			
			file.name = checksum;
			file.link = link;
			file.check = checksum;

			file.SetValue (FileParam.TEXT, name);

			if(!string.IsNullOrEmpty(perc))	file.SetValue (FileParam.PERCENT, perc);
			if(!string.IsNullOrEmpty(time))	file.SetValue (FileParam.TIME, time);


			// Marks the file as still listed so the clean-up after parsing keeps it.
			file.fileActual = true;
		}


		private void WhenConfigFileLoaded()
		{
			files.Actualize(false);
			string[] strings = config.asString.Split (new char[]{'\n'});
			
			string[] column = null;
			foreach(string str in strings)
			{
				string[] temp = str.Split(new char[]{'\t'});

				if(column==null) column = temp;
				else prepareFiled(column,temp);
			}
			
			// Files this pass did not mark actual leave both the loader and the banner list.
			files.DelNonActual();
			_banners.RemoveAll(x => !x.fileActual);
			files.UpdateFiles(CheckChangesWhenLoaded);
			
			// Publishes pictures that are already loaded; the callback given to UpdateFiles
			// handles later ones.
			CheckChangesWhenLoaded(false);

		}



		/// <summary>
		/// Updated(true) fires only when a loaded picture was newly added, but the cache is saved
		/// on every call.
		/// </summary>
		private void CheckChangesWhenLoaded(bool isFinished)
		{
			bool needUpdate = false;
			
			foreach(LoadedFile lf in files.files.Where(x=> (x.type==FileType.PICTURE))){

				if(lf.loaded && !_banners.Contains(lf))
				{
					_banners.Add(lf);
					needUpdate = true;
				}
			}


			if(needUpdate && Updated!=null)
			{
				Updated(true);
			}
			
			Serialize ();
		}

		private void Serialize() {
			JsonObject list = new JsonObject();

			list["list"] = files.Serialize();
		    
			PlayerPrefs.SetString("twist",Json.encode(list));
			PlayerPrefs.Save();
		}
		private void Deserialize() {
			// A missing or empty entry sets isFirstLoad; any decoding exception is ignored.
			try{
				string response = PlayerPrefs.HasKey("twist")?PlayerPrefs.GetString("twist"):string.Empty;
				isFirstLoad = string.IsNullOrEmpty(response);

				if(!string.IsNullOrEmpty(response)) {
					
					JsonObject temp = (JsonObject)Json.decode(response);
					if(temp!=null && temp.ContainsKey("list")) files.Deserialize(temp["list"].ToString());
				}
			}catch{}
		}

		public static List<LoadedFile> banners{
			get{
				if(instance==null) return null;
				// An empty list is refreshed from loaded files first; with no instance the result
				// is null.
				if(instance._banners==null || instance._banners.Count<1) instance.CheckChangesWhenLoaded(true);
				return instance._banners;
			}
		}

		public static void click(LoadedFile pFile)
		{
			if(pFile == null) {
				
				Debug.Log ("Empty file ");
				return;
			} 
			Debug.Log ("click to "+pFile.link);

			NativeTools.OpenURL(pFile.link);

			SetEvent(RouterEvent.CLICK,pFile.check);

		}

		/// <summary>
		/// A waiting delayed send is cancelled first. NONE sends what is queued, CLICK sends at
		/// once, and any other event restarts a 10 second wait, so a burst of events becomes one
		/// request.
		/// </summary>
		public static void SetEvent(RouterEvent pEvent , string pValue = "")
		{
			if(instance == null) return;
			
			if(_coroutine!=null) {
				instance.StopCoroutine(_coroutine);
				_coroutine = null;
			}
			if(pEvent == RouterEvent.NONE) {
				if(_events.Count > 0){
					makeRequest();
					_events.Clear();
				}

				return;
			}

			if(pEvent == RouterEvent.CLICK) {
				_events.Replace(pEvent, pValue);
				makeRequest ();
				_events.Clear ();
				return;
			}

			_events.Replace(pEvent, pValue);
			_coroutine = instance.StartCoroutine(send(10f));

		}
		private static string StringEvents{
			get{
				string s = string.Empty;
				foreach(KeyValuePair<RouterEvent, string> p in _events)
				{
					// Each entry is key byte, bar, value, caret: byte 3 with value abc gives
					// 3|abc^.
					s+=((byte)p.Key).ToString() +"|"+ p.Value + "^";
				}
				return s;
			}
		}

		/// <summary>
		/// Sends one REMOTE_CONFIG event with a group and a settings string whose line breaks
		/// become spaces.
		/// </summary>
		public static WWW SendRemoteConfigSettings(string pGroup, string pSettings)
		{
			WWWForm form = new WWWForm();
			
			form.AddField ("udid",SystemInfo.deviceUniqueIdentifier);
			form.AddField("imei", NativeTools.IMEI);
			form.AddField("event" , ((byte)RouterEvent.REMOTE_CONFIG).ToString ());
			form.AddField("grp", pGroup);
			form.AddField("str", pSettings.Replace("\n"," ").Replace("\r"," "));

			form.AddField("lang" , Language.CurrentLanguage.ToString().ToLower ());
			form.AddField("ver", CurrentBundle.version.ToString ());
			form.AddField("ins", NativeTools.InstallerId);

			form.AddField("aid", NativeTools.AdvertisingID);
			if(!string.IsNullOrEmpty (SocialManager.id)) form.AddField("fbid", SocialManager.id);
			return new WWW(serverAddress,form);
		}

		/// <summary>
		/// Does not clear the queue; its callers do.
		/// </summary>
		private static WWW makeRequest()
		{
			WWWForm form = new WWWForm();
			
			form.AddField ("udid",SystemInfo.deviceUniqueIdentifier);
			form.AddField("imei", NativeTools.IMEI);
			form.AddField("event" , StringEvents);
			form.AddField("lang" , Language.CurrentLanguage.ToString().ToLower ());
			form.AddField("ver", CurrentBundle.version.ToString ());
			form.AddField("ins", NativeTools.InstallerId);

			form.AddField("aid", NativeTools.AdvertisingID);
			if(!string.IsNullOrEmpty (SocialManager.id)) form.AddField("fbid", SocialManager.id);

			return new WWW(serverAddress,form);
		}


		private static IEnumerator send(float waitTime)
		{

			if(waitTime>0)yield return new WaitForSeconds(waitTime);

			WWW www = makeRequest();

			yield return www;
			

			while(!www.isDone && string.IsNullOrEmpty(www.error))
				yield return null;
			
			// Events are cleared only on success, so after an error they go out with the next
			// send.
			if(string.IsNullOrEmpty(www.error)) {
				_events.Clear();
				if(!string.IsNullOrEmpty(www.text) && www.text.Length>5) {
					 
					instance.config.check = "config";
					instance.config.asString = www.text;
					instance.WhenConfigFileLoaded();
				}
			    
			}
			_coroutine = null;
		}




	}
}
