using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// The game's start and the persistent object that every screen finds by name: scene loading,
/// images, sound, the banner ad and its timer, purchases, the leaderboard, the play state passed
/// between screens and the system notice.
/// </summary>
public class AppDelegate : MonoBehaviour {

	//プレイ情報
	public StagePlayData playdata;
	public MSTstageBean stageBean;
	public MSTfreeBean freeBean;
	public int modeID;
	public int questionNo;
	public bool skipFlg;
	public int skip_score;
	public string stageID;
	public string screen_shot_path = "screenshot.png";
	public float m_scale_per = 1.0f;

	//お知らせ
	public bool alertFlg;
	public string alertmsg;
	public string alerturl;
	public string alertversion;

	//広告タイマー
	public int timeDivid;
	public int adrefresh_time;

	AudioSource bgmSource;
	AudioSource seSource;
	AudioSource voiceSource;
	float seVolume = 1.0f;
	NetworkReachability reachability;
	Dictionary<string, Sprite> imageCache = new Dictionary<string, Sprite>();
	Dictionary<string, AudioClip> voiceCache = new Dictionary<string, AudioClip>();

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
		bgmSource = add_source("BGM");
		bgmSource.loop = true;
		seSource = add_source("SE");
		voiceSource = add_source("Voice");

		// 到達可能か
		reachability = Application.internetReachability;
		set_reachability();
		Model.DEBUG_FLG = MyPlayerPrefs.GetBool("DEBUG_MODE", false);

		// 初回起動
		if (MyPlayerPrefs.GetInt(Model.INITIAL_FLG) == Model.INITIAL_NO0) {
			MyPlayerPrefs.SetInt(Model.INITIAL_FLG, Model.INITIAL_NO1);
			MyPlayerPrefs.SetBool(Model.SW_BGM, true);
			MyPlayerPrefs.SetBool(Model.SW_SE, true);
		}
		m_scale_per = ((float)Screen.height / Screen.width) / (1136.0f / 640.0f);
		if (m_scale_per < 1.0f) {
			m_scale_per = 1.0f;
		}
		get_information();
	}

	void Start()
	{
		SceneManager.LoadScene("HomeScene");
	}

	void Update()
	{
		if (reachability != Application.internetReachability) {
			reachability = Application.internetReachability;
			set_reachability();
		}
	}

	AudioSource add_source(string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(this.transform, false);
		return obj.AddComponent<AudioSource>();
	}

	void set_reachability()
	{
		MyPlayerPrefs.SetInt(Model.REACHABILITY, reachability == NetworkReachability.NotReachable ? Model.NO_REACHABILITY : 0);
	}

	/// <summary>
	/// Reads the system notice; it is flagged to show only when its version has not been shown.
	/// </summary>
	void get_information()
	{
		if (!Util.canReachability()) {
			return;
		}
		string url = (Model.DEBUG_FLG ? Model.URL_HEADER_DEV : Model.URL_HEADER) + Model.API_HEADER + Model.API_APPSYSTEM;
		WWW www = new WWW(url);
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("notice: " + www.error);
			return;
		}
		try {
			JsonData json = JsonMapper.ToObject(www.text);
			alertversion = json["version"].ToString();
			alertmsg = (string)json["message"];
			alerturl = (string)json["url"];
			alertFlg = alertversion != MyPlayerPrefs.GetString(Model.KEY_LOCALALERT, "");
		} catch (Exception e) {
			Debug.Log("notice: " + e.Message);
		}
	}

	#region シーン
	public void LoadLevel(string scene)
	{
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(scene);
	}

	public void LoadLevel2(string scene)
	{
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevelNoFade(scene);
	}

	public void LogScreen(string name)
	{
		Debug.Log("LogScreen: " + name);
	}

	public void SetStagedata(StagePlayData data)
	{
		playdata = data;
	}
	#endregion

	#region 画像
	/// <summary>
	/// Shows an image file in the Image; a file that is not there leaves it blank.
	/// </summary>
	public void get_image(string path, Image image)
	{
		set_image(path);
		Sprite sprite;
		imageCache.TryGetValue(path, out sprite);
		image.sprite = sprite;
	}

	//画像を先読み
	public void set_image(string path)
	{
		if (imageCache.ContainsKey(path) || !File.Exists(path)) {
			return;
		}
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(path));
		imageCache[path] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}

	public void set_home_image()
	{
		set_image(string.Format("{0}/{1}@2x.jpg", Model.BGDIR, Util.getCharaBG()));
		set_image(string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, Util.getCharaPath(), Util.getCharaBody()));
		set_image(string.Format("{0}/{1}/{2}@2x.png", Model.CHARADIR, Util.getCharaPath(), Util.getCharaFace()));
	}
	#endregion

	#region サウンド
	public void bgmPlay(string name)
	{
		bgmPlay(name, 1.0f);
	}

	public void bgmPlay(string name, float volume)
	{
		Debug.Log("BGM: " + name);
		bgmSource.clip = Resources.Load<AudioClip>("sound/bgm/" + name);
		setBgmVolume(volume);
		bgmSource.Play();
	}

	//一時停止したBGMを再開
	public void bgmPlay()
	{
		bgmSource.UnPause();
	}

	public void bgmStop()
	{
		bgmSource.Stop();
	}

	public void bgmPause()
	{
		bgmSource.Pause();
	}

	public bool is_bgm_play()
	{
		return bgmSource.isPlaying;
	}

	public void setBgmVolume(float volume)
	{
		bgmSource.volume = MyPlayerPrefs.GetBool(Model.SW_BGM, true) ? volume : 0.0f;
	}

	public void sePlay(string name)
	{
		sePlay(name, seVolume);
	}

	public void sePlay(string name, float volume)
	{
		seSource.clip = Resources.Load<AudioClip>("sound/se/" + name);
		setSeVolume(volume);
		seSource.Play();
	}

	public void seStop()
	{
		seSource.Stop();
	}

	public bool is_se_play()
	{
		return seSource.isPlaying;
	}

	public void setSeVolume(float volume)
	{
		seVolume = volume;
		seSource.volume = MyPlayerPrefs.GetBool(Model.SW_SE, true) ? volume : 0.0f;
	}

	public void voicePlay(string path)
	{
		voicePlay(path, null);
	}

	/// <summary>
	/// Plays a voice file; a file that is not there plays as silence, so the callback still comes
	/// and the voice ends at once.
	/// </summary>
	public void voicePlay(string path, Action callback)
	{
		Debug.Log("voice: " + path);
		AudioClip clip;
		if (!voiceCache.TryGetValue(path, out clip) && File.Exists(path)) {
			clip = new WWW("file://" + path).GetAudioClip();
			voiceCache[path] = clip;
		}
		voiceSource.clip = clip;
		voiceSource.Play();
		if (callback != null) {
			callback();
		}
	}

	public void voiceStop()
	{
		voiceSource.Stop();
	}

	public bool is_voice_play()
	{
		return voiceSource.isPlaying;
	}

	public void voice_cache_clear()
	{
		voiceCache.Clear();
	}
	#endregion

	#region 広告
	public void show_admob()
	{
		BannerAd.Show();
	}

	public void remove_admob()
	{
		BannerAd.Remove();
	}

	/// <summary>
	/// Reads the wait left before the next movie ad as the shop stored it (refresh_time) and the
	/// seconds since it was stored (timeDivid).
	/// </summary>
	public void chkADtime()
	{
		long saved = MyPlayerPrefs.GetLong(Model.STORE_ADDATE, 0);
		adrefresh_time = MyPlayerPrefs.GetInt(Model.REFRESH_TIME, 0);
		timeDivid = saved == 0 ? 0 : (int)((DateTime.Now.Ticks - saved) / TimeSpan.TicksPerSecond);
	}
	#endregion

	#region 課金
	/// <summary>
	/// Sets up the store and keeps each product's price as the store shows it (price_&lt;product id&gt;), which the shop lists.
	/// </summary>
	public void setup_purchase()
	{
		Store.Setup();
		foreach (AddonBean ab in new AddonClient().getAllData()) {
			MyPlayerPrefs.SetString("price_" + ab.product_id, Store.Price(ab.product_id));
		}
	}

	/// <summary>
	/// Buys a product; the callback comes only when the store answers that it was paid.
	/// </summary>
	public void get_purchase(string productId, Action<string> callback)
	{
		Store.Purchase(productId, (bool paid) => {
			if (paid) {
				callback(productId);
			}
		});
	}
	#endregion

	#region リーダーボード
	public void show_leaderboard(Action<bool> callback)
	{
		GameServices.SignIn((bool success) => {
			if (success) {
				GameServices.ShowLeaderboard();
			}
			callback(success);
		});
	}

	public void set_leaderboard(int score, string leaderboard, Action<bool> callback)
	{
		GameServices.SignIn((bool success) => {
			if (!success) {
				callback(false);
				return;
			}
			GameServices.ReportScore(score, leaderboard, callback);
		});
	}
	#endregion
}
