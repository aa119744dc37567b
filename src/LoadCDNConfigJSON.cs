/*
 * Downloads a JSON settings file from cdnURL when the component starts, copies its values into a
 * CDNConfig and serves it through a singleton that survives scene loads. Start's coroutine fetches
 * the text and hands it to ProcessCDNConfig, which fills _config and sets IsLoaded; a failed
 * request sets IsDownLoadError instead. Callers poll these flags, then call GetData, which returns
 * null until parsing has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

// CDN 경로, 안드로이드, iOS 마켓경로, 앱의 버젼 등... 기타 서버에서 내려줄 정보들 JSON파일 불러오기.
public class CDNConfig {
	public int server_check;		// 점검여부
	public string server_check_notice;	// 점검메세지
	public string last_version_android;		// 최신버젼
	public string lowest_version_android;	// 최소버젼
	public string last_version_ios;			// ios 최신버젼
	public string lowest_version_ios;		// ios 최소버젼				
	public string service_server_ip;		// 서비스서버 ip
	public int service_server_port;			// 서비스서버 포트
	public string qa_server_ip;				// QA서버 ip
	public int qa_server_port;				// QA서버 포트
	public string notice_url;				// 공지사항 URL
	public string event_url;				// 이벤트 URL
	public string cafe_url;					// Cafe URL
	public string cs_url;					// CS URL
	public string market_url_android;		// 안드로이드 마켓 URL
	public string market_url_ios;			// iOS 마켓 URL
}

public class LoadCDNConfigJSON : MonoBehaviour {
	private bool _isLoaded = false;
	private bool _isDownLoadError = false;
	private CDNConfig _config;
	public string cdnURL = "http://203.0.113.10:7777/HKConfig.json";
	
	public bool IsLoaded {get {return _isLoaded;} set {_isLoaded = value;}}
	public bool IsDownLoadError {get {return _isDownLoadError;}}
	
	private static LoadCDNConfigJSON instance = null;
	public static LoadCDNConfigJSON Instance {
		get {
			if (instance == null) {
				// On first access the component is looked up by the GameObject name "CDNConfig",
				// and DontDestroyOnLoad keeps that object alive across scene loads.
				instance = GameObject.Find ("CDNConfig").GetComponent<LoadCDNConfigJSON> ();
				if (instance) {
					DontDestroyOnLoad (instance);
				}
			}
			return instance;
		}
		
		set {
			instance = value;
		}
	}

	void OnDestroy() {
		// Only the registered instance clears the static state, so destroying another copy leaves
		// the singleton intact; the next Instance access searches the scene again.
		if(instance == this) {
			instance._isDownLoadError = false;
			instance._isLoaded = false;
			instance._config = null;
			instance = null;
		}
	}

	// Use this for initialization
	void Awake () {
		_isDownLoadError = false;
		_isLoaded = false;
	}

	
	// Use this for initialization
	IEnumerator Start () {
        WWW www = new WWW(cdnURL);
        yield return www;
		
		if(www.error == null) {
			ProcessCDNConfig(www.data);
			_isDownLoadError = false;
		}else {
			_isDownLoadError = true;
			Debug.Log("ERROR: " + www.error);
		}
		
		www.Dispose();
	}

	
	void ProcessCDNConfig(string jsonString) {
		JsonData jsonObj = JsonMapper.ToObject(jsonString);
		_config = new CDNConfig();

		// Every element of the HKConfig array writes into the same _config, so with several
		// elements the last one wins, and an empty array leaves all fields at their defaults while
		// still marking the data loaded.
		for (int i=0; i<jsonObj["HKConfig"].Count; i++) {
			_config.server_check = Convert.ToInt32(jsonObj["HKConfig"][i]["server_check"].ToString());
			_config.server_check_notice = jsonObj["HKConfig"][i]["server_check_notice"].ToString();
			_config.last_version_android = jsonObj["HKConfig"][i]["last_version_android"].ToString();
			_config.lowest_version_android = jsonObj["HKConfig"][i]["lowest_version_android"].ToString();
			_config.last_version_ios = jsonObj["HKConfig"][i]["last_version_ios"].ToString();
			_config.lowest_version_ios = jsonObj["HKConfig"][i]["lowest_version_ios"].ToString();
			
			_config.service_server_ip = jsonObj["HKConfig"][i]["service_server_ip"].ToString();
			_config.service_server_port = Convert.ToInt32(jsonObj["HKConfig"][i]["service_server_port"].ToString());
			_config.qa_server_ip = jsonObj["HKConfig"][i]["qa_server_ip"].ToString();
			_config.qa_server_port = Convert.ToInt32(jsonObj["HKConfig"][i]["qa_server_port"].ToString());
			
			_config.notice_url = jsonObj["HKConfig"][i]["notice_url"].ToString();
			_config.event_url = jsonObj["HKConfig"][i]["event_url"].ToString();
			_config.cafe_url = jsonObj["HKConfig"][i]["cafe_url"].ToString();
			_config.cs_url = jsonObj["HKConfig"][i]["cs_url"].ToString();
			
			_config.market_url_android = jsonObj["HKConfig"][i]["market_url_android"].ToString();
			_config.market_url_ios = jsonObj["HKConfig"][i]["market_url_ios"].ToString();
		}

		// Reached only after every field was read, so if any read above throws, IsLoaded stays
		// false.
		_isLoaded = true;
	}
	
	public CDNConfig GetData() {
		if(!_isLoaded) {
			return null;
		} else {
			return _config;
		}
	}
}
