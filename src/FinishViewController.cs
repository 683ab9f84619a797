/*
 * Shows the end-of-play result overlay and then asks whether to continue. init stores the
 * controller and a result flag and hides the logo, label and buttons. A show method then fades a
 * logo in over 0.3 s and plays a sound: a bundled clip for a clear, or an mp3 file for a failure.
 * Update polls the AudioSource, and once the sound ends audio_completion uses the flag to dismiss
 * the view or, 500 ms later, show continue buttons that call back into the controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class FinishViewController: MonoBehaviour
{
    [SerializeField]
    private GameObject bgView;
    [SerializeField]
    private GameObject img_rogo;
    [SerializeField]
    private GameObject text_rogo;

    [SerializeField]
    private GameObject btn_ad;
    [SerializeField]
    private GameObject btn_coin;
    [SerializeField]
    private GameObject btn_end;

    //0: 終わり
    //1: 広告かコイン
    //2: コイン
    //3: 広告
    //4: 終わりのみ
    private int resultFlg;

    /// <summary>
    /// Set right before Play and cleared by Update when the source stops, so audio_completion runs
    /// once per sound.
    /// </summary>
    private bool is_audio_playing;

    public BasePlayController controller;

    /// <summary>
    /// Must be called before a show method: the controller receives every button callback, and flg
    /// picks what follows the sound. Clearing the label keeps text from an earlier use from
    /// reappearing.
    /// </summary>
    public void init(BasePlayController _controller, int flg)
    {
        resultFlg = flg;
        controller = _controller;

        text_rogo.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        img_rogo.SetActive(false);
        text_rogo.SetActive(false);
        btn_ad.SetActive(false);
        btn_coin.SetActive(false);
        btn_end.SetActive(false);
    }

    //クリア表示
    public void showClear(int mode)
    {
        bgView.GetComponent<Image>().color = Color.clear;

        img_rogo.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        img_rogo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/typing/lang/typing_clear@2x");
        img_rogo.SetActive(true);
        // The clear logo sits at the centre, while the failure views raise it to y 247.
        img_rogo.transform.localPosition = new Vector3(0, 0, img_rogo.transform.localPosition.z);
        gameObject.SetActive(true);

        // Fades alpha from 0 to 1 in 0.3 s, then plays the clip loaded from Resources at
        // sound/se/se_gameclear.
        LeanTween.value(gameObject, value => img_rogo.GetComponent<Image>().color = new Color(1, 1, 1, value), 0, 1, 0.3f).setOnComplete(() =>
        {
            //SE終了→表示
            player("se_gameclear", false);
        });
    }

    //失敗表示
    public void showGameOver()
    {
        bgView.GetComponent<Image>().color = new Color(0, 0, 0, 0.7f);
        img_rogo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/typing/lang/typing_misstake@2x");
        img_rogo.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        img_rogo.transform.localPosition = new Vector3(0, 247, img_rogo.transform.localPosition.z);
        img_rogo.SetActive(true);
        gameObject.SetActive(true);

        LeanTween.value(gameObject, value => img_rogo.GetComponent<Image>().color = new Color(1, 1, 1, value), 0, 1, 0.3f).setOnComplete(() =>
        {
            string str = String.Format("{0}/{1}.mp3", Model.VOICEDIR, Util.getTypingFailed());
            player(str, true);
        });
    }

    /// <summary>
    /// Same as showGameOver apart from the sprite and the voice chosen.
    /// </summary>
    public void showTimeGameOver() {
        bgView.GetComponent<Image>().color = new Color(0, 0, 0, 0.7f);
        img_rogo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/typing/lang/typing_gameover@2x");
        img_rogo.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        img_rogo.transform.localPosition = new Vector3(0, 247, img_rogo.transform.localPosition.z);
        img_rogo.SetActive(true);
        gameObject.SetActive(true);

        LeanTween.value(gameObject, value => img_rogo.GetComponent<Image>().color = new Color(1, 1, 1, value), 0, 1, 0.3f).setOnComplete(() =>
        {
            string str = String.Format("{0}/{1}.mp3", Model.VOICEDIR, Util.getTypingGameover());
            player(str, true);
        });
    }

    private void setLabel(string text)
    {
        text_rogo.GetComponent<UnityEngine.UI.Text>().text = text;
        text_rogo.SetActive(true);
    }

    private void setUseCoinButton()
    {
        btn_coin.SetActive(true);
        // Clearing listeners first keeps repeated calls from stacking callbacks, which would call
        // the controller several times per click. The view is only hidden, not destroyed.
        btn_coin.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        btn_coin.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            controller.FinishViewDelegate_Coin();
            gameObject.SetActive(false);
        });
    }

    private void setMovieAdButton()
    {
        btn_ad.SetActive(true);
        btn_ad.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        btn_ad.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            controller.FinishViewDelegate_Ad();
            gameObject.SetActive(false);
        });
    }

    private void setGiveUpButton(){

        Debug.Log("kitayo:setGiveUpButton");
        btn_end.SetActive(true);
        btn_end.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        btn_end.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            Debug.Log("kitayo:FinishViewDelegate_gameOver");
            controller.FinishViewDelegate_gameOver();
            gameObject.SetActive(false);
        });
    }

    private void showContinue_1()
    {
        setLabel("SPコインを１枚使うか\n動画を視聴してコンティニュー\nしますか？");
        setUseCoinButton();
        setMovieAdButton();
        setGiveUpButton();
    }

    private void showContinue_2()
    {
        setLabel("SPコインを１枚使用してコンティニューしますか？");
        setUseCoinButton();
        setGiveUpButton();
    }

    private void showContinue_3()
    {
        setLabel("動画を視聴してコンティニューしますか？");
        setMovieAdButton();
        setGiveUpButton();
    }

    /// <summary>
    /// Unlike the other prompts, this shows no label, and its end button destroys the view instead
    /// of hiding it.
    /// </summary>
    private void showContinue_4()
    {
        text_rogo.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        btn_end.SetActive(true);
        btn_end.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        btn_end.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            controller.FinishViewDelegate_gameOver();
            Destroy(gameObject);
        });
    }

    private void dismiss()
    {
        // Only flags 0 and 5 notify the controller and destroy the view; any other value does
        // nothing here.
        if (resultFlg == 0 || resultFlg == 5)
        {
            controller.FinishViewDelegate_Dismiss();
            Destroy(gameObject);
        }
    }

    private void player(string path, bool pathFlg)
    {
        // A true pathFlg means a file system path; false means a clip name under
        // Resources/sound/se.
        if (pathFlg)
        {
            play_path(path);

        }
        else {
            play_resource(path);
        }
    }

    private void play_resource(string path)
    {
        AudioSource source = this.GetComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("sound/se/" + path);
        source.time = 0.0f;
        source.loop = false;
        is_audio_playing = true;
        setVolume(source, 1.0f);
        source.Play();
    }

    public void play_path(string voicePath)
    {
        string path = @"file://" + voicePath;

        // Loading is asynchronous, so is_audio_playing stays false until the clip arrives, and
        // Update cannot report completion while the file is still loading.
        ObservableWWW
            .GetWWW(path)
            .SelectMany(x => x.GetAudioClip().WaitLoadCompleteAsync())
            .Subscribe(clip =>
            {
                AudioSource source = this.GetComponent<AudioSource>();
                source.clip = clip;
                source.loop = false;
                is_audio_playing = true;
                setVolume(source, 1.0f);
                source.Play();
            });
    }

    //サウンドON/OFF設定
    private void setVolume(AudioSource source, float volume)
    {
        // The sw_bgm preference also governs these sounds. When it is off the clip still plays at
        // volume 0, so completion still waits for its full length.
        if (MyPlayerPrefs.GetBool("sw_bgm"))
        {
            source.volume = volume;
        }
        else
        {
            source.volume = 0;
        }
    }

    void Update()
    {
        if (is_audio_playing)
        {
            // Checked every frame, so completion fires on the first frame after the clip ends.
            if (!this.gameObject.GetComponent<AudioSource>().isPlaying)
            {
                is_audio_playing = false;
                audio_completion();
            }
        }
    }

    private void audio_completion()
    {
        // Flag 0 dismisses at once. Flags 1 to 4 wait 500 ms and show the matching continue
        // prompt; for example, 2 offers the coin and give-up buttons. Any other value goes to
        // dismiss, which acts only for 5.
        if (resultFlg == 0)
        {
            dismiss();
        }
        else if (resultFlg == 1)
        {
            Observable.Timer(TimeSpan.FromMilliseconds(500)).Subscribe(_ => { showContinue_1(); });
        }
        else if (resultFlg == 2)
        {
            Observable.Timer(TimeSpan.FromMilliseconds(500)).Subscribe(_ => { showContinue_2(); });
        }
        else if (resultFlg == 3)
        {
            Observable.Timer(TimeSpan.FromMilliseconds(500)).Subscribe(_ => { showContinue_3(); });
        }
        else if (resultFlg == 4)
        {
            Observable.Timer(TimeSpan.FromMilliseconds(500)).Subscribe(_ => { showContinue_4(); });
        }
        else
        {
            dismiss();
        }
    }
}
