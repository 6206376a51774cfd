/*
 * Loads a text asset from an asset bundle, either downloading it from Main.ServiceUrl and caching
 * the bytes under persistentDataPath or reading the cached copy, then hands its text, or null on a
 * request error, to the callback. Cache file names end in the version number, so a new version
 * misses the cache and forces a download, and a successful download removes the oldVersion file if
 * present. Progress goes to Debug.Log and to the main object's log label. Static helpers also read
 * plain text tables from Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class AssetsLoader : MonoBehaviour {

	private static AssetsLoader _instance;

	private string _path;
	public static string suffix = ".assetbundle";
	
	public static Dictionary<string,GameObject> cache = new Dictionary<string, GameObject>();

	public string _pathRoot = string.Empty;

	void Awake () {
		_instance = gameObject.GetComponent<AssetsLoader>();
		instance = _instance;
		_pathRoot = "file://";//unity android
	}

	public static AssetsLoader instance {
		get {
			if (_instance == null)
				Debug.Log("no instance.");
			return _instance;
		}
		set {
			_instance = value;
		}
	}
	
	/// <summary>
	/// 加载资源 bundle包
	/// </summary>
	/// <param name="path">资源路径</param>
	/// <param name="name">资源名</param>
	/// <param name="version">版本号</param>
	/// <param name="oldVersion">旧版本号 </param>
	/// 
	public void load(string path, string name, int version ,int oldVersion,Action<object> loadOverCallback,bool isHard = false)
	{
		// The cache file is name + suffix + version, for example "map.assetbundle3".
		_path = Application.persistentDataPath + "/" + name + suffix;
		
		// isHard forces a download even when the file for this version is already cached.
		if (!File.Exists (_path + version) || isHard) {
			LoadAssetFromService (path, name, version, oldVersion, loadOverCallback);
		} else {
			LoadAssetFromLocal (path, name, version, loadOverCallback);
		}
	}

	public void LoadAssetFromService (string path, string name, int version ,int oldVersion, Action<object> loadOverCallback)
	{
		StartCoroutine (loadBundle(path,name,version,oldVersion,loadOverCallback));
	}

	public void LoadAssetFromLocal (string path, string name, int version, Action<object> loadOverCallback)
	{
		StartCoroutine (loadBundleFromLocal(path,name,version,loadOverCallback));
	}

	IEnumerator loadBundle(string path, string name, int version, int oldVersion, Action<object> loadOverCallback)
	{
		print ("thank you");
		// Its own path: another load call while this download waits must not change where it writes.
		string _path = Application.persistentDataPath + "/" + name + suffix;

		string url = Main.ServiceUrl + path + name + suffix;

		using (WWW _serviceLoader = new WWW (url)) {
			
			yield return _serviceLoader;				
			
			if (_serviceLoader.error != null) {
				Debug.Log (_serviceLoader.error);

				ShowLog (_serviceLoader.error);

				loadOverCallback (null);
			} else {
				// Removing the previous version's file keeps one cached copy per name when callers
				// pass the version they replace.
				if (File.Exists (_path + oldVersion)) {
					File.Delete (_path + oldVersion);
					Debug.Log ("delete old version data succeed...");
					ShowLog ("delete old version data succeed...");
				}
				
				// An existing file for this version is left as is; the bundle is still read from
				// the downloaded response below.
				if (!File.Exists (_path + version)) {
					File.WriteAllBytes (_path + version, _serviceLoader.bytes);
					Debug.Log ("load bundle succeed,write file path:" + _path + version);
					ShowLog ("load bundle succeed,write file path:" + _path + version);
				} else {
					Debug.Log ("write file error...");
					ShowLog ("write file error...");
				}
				
				AssetBundle _bundle = _serviceLoader.assetBundle;
 
				// The asset inside the bundle must share the bundle's name and be a TextAsset for
				// its text to be read.
				TextAsset _asset = _bundle.LoadAsset (name) as TextAsset;
				
				loadOverCallback (_asset.text);
				
				//卸载bundle数据,如果false，就不会在unity中看到资源的引用了
				_bundle.Unload (false);
			}
		}
	}

	public void ShowLog(string text)
	{
		// Needs a scene object named main with a Main component; each message is appended on a new
		// line.
		Main _main = GameObject.Find ("main").GetComponent<Main> ();
		_main.logLabel.text = _main.logLabel.text + "\r\n" + text;
	}

	IEnumerator loadBundleFromLocal(string path, string name, int version, Action<object> loadOverCallback)
	{
		string pathLocal = _pathRoot + Application.persistentDataPath + "/" + name + suffix + version;
		ShowLog (pathLocal);

		using (WWW www = new WWW(pathLocal)) {
			yield return www;
			if (www.error == null) {
				AssetBundle _bundle = www.assetBundle;
				TextAsset _asset = _bundle.LoadAsset(name) as TextAsset;
				Debug.Log("load data frome local succeed...");

				ShowLog("load data frome local succeed...");
				
				loadOverCallback(_asset.text);
				
				//卸载bundle数据,如果false，就不会在unity中看到资源的引用了
				_bundle.Unload(false);
			} else {
				ShowLog(www.error);

				loadOverCallback(null);
			}
		}
	}

	public float GetLoaderProgress () {
		return 0.0f;
	}
	
	private static string tabelSuffix = ".txt";
	
	public static void LoadTabelFromLocal (string name,Action<string> loadOverCallback) {
		loadTabelFromLocal (name, loadOverCallback);
	}
	
	private static void loadTabelFromLocal (string name,Action<string> loadOverCallback) {
		// Tables are read as Resources/tabel/<name> text assets, synchronously, so the callback
		// runs before this method returns.
		string path = string.Format ("tabel/{0}", name);
		TextAsset asset = Resources.Load(path) as TextAsset;
		loadOverCallback(asset.text);
	}
}
