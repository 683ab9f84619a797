/*
 * Slides the object in from the right: Awake stores its layout position and moves it to x =
 * Screen.width, Start waits 300 ms on a UniRx timer and then tweens over 0.2 s to x = Screen.width
 * * (1 - value), ending at 0, while CanvasGroup alpha rises from 0 to 1. hide runs the same tween
 * backwards.
 */
using UnityEngine;
using UniRx;

public class ScrollViewAppear : MonoBehaviour
{
    Vector3 pos;

    void Awake()
    {  //画面外に移動
        set_init_pos();
    }

    void Start()
    {
        move_start();
    }
    //初期ポジション
    public void set_init_pos() {
        pos = this.gameObject.transform.localPosition;
        this.gameObject.transform.localPosition = new Vector3(Screen.width, pos.y, pos.z);
    }

    //スライド開始
    public void move_start()
    {
         move_start(300);
    }

    //スライド開始
    public void move_start(int msec)
    {
        // 指定ミリ秒後に処理実行
        Observable.Timer(System.TimeSpan.FromMilliseconds(msec))
                                .Subscribe(_ =>
                                {
                                    this.show();
        });
    }

    //画面内に移動
    public void show()
    {
        // Needs a CanvasGroup on the same object; only the stored y and z are kept, x follows the
        // tween value.
        LeanTween.value(this.gameObject, (float value) =>
        {
            var move = Screen.width * (1 - value);
            this.gameObject.GetComponent<CanvasGroup>().alpha = value;
            this.gameObject.transform.localPosition = new Vector3(move, pos.y, pos.z);
        }, 0, 1, 0.2f);
    }

    //画面外に移動
    public void hide()
    {
        LeanTween.value(this.gameObject, (float value) =>
        {
            var move = Screen.width * (1 - value);
            this.gameObject.GetComponent<CanvasGroup>().alpha = value;
            this.gameObject.transform.localPosition = new Vector3(move, pos.y, pos.z);
        }, 1, 0, 0.2f);
    }


}
