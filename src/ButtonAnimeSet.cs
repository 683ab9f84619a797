using System;
using UnityEngine;

/// <summary>
/// ボタン機能強化 - MonoBehaviour
/// </summary>
/// <remarks>
/// ボタンの大きさを膨らませるアニメーション、縮ませるアニメーションを付与
/// </remarks>
/// <seealso cref="appear_anime"/>
/// <seealso cref="shrink_scale"/>
public class ButtonAnimeSet : MonoBehaviour {

    // The resting size, as the object wakes, before a pop or a shrink changes it.
    Vector3 rest_scale;

    void Awake()
    {
        rest_scale = gameObject.transform.localScale;
    }

    /// <summary>
    /// Runs each time the object is enabled, so the pop replays on every reactivation, not only on
    /// first display.
    /// </summary>
    void OnEnable()
    {

        appear_anime();
    }

    /// <summary>
    /// ボタンを膨らませるアニメーションメソッド
    /// </summary>
    public void appear_anime()
    {
        // Tweens still running from an earlier pop or shrink stop, and the pop grows to the resting
        // size, so calling this again mid-animation or after a shrink keeps the size.
        LeanTween.cancel(gameObject);
        Vector3 default_scale = rest_scale;
        gameObject.transform.localScale = new Vector3(default_scale.x * 0.5f, default_scale.y * 0.5f, default_scale.z);



        LeanTween.value(gameObject, (float value) =>
        {
            float offset_scale = value * 0.6f;

            // Grows from half size by up to 0.6, so a 1.0 rest scale peaks at 1.1 before settling.
            gameObject.transform.localScale = new Vector3(default_scale.x * 0.5f + offset_scale, default_scale.y * 0.5f + offset_scale, default_scale.z);

        }, 0, 1.0f, 0.15f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {
                    LeanTween.value(gameObject, (float value) =>
                    {
                        float offset_scale = (1.0f - value) * 0.1f;
                        // Eases back from the overshoot (1.1 for a 1.0 scale) to the rest scale.
                        gameObject.transform.localScale = new Vector3(default_scale.x + offset_scale, default_scale.y + offset_scale, default_scale.z);

                    }, 0, 1.0f, 0.15f)

                            .setEaseInOutQuart()
                            .setOnComplete(
                            () =>
                            {
                                
                            });
                });
    }

    /// <summary>
    /// 遅延初期設定時間後にボタンを縮ませるアニメーションメソッド
    /// </summary>
    /// <param name="duration">アニメーションさせる際の時間</param>
    /// <param name="delay">遅延初期設定にする時間</param>
    public void shrink_scale(float duration, float delay, Action action)
    {
        Vector3 target_scale = gameObject.GetComponent<RectTransform>().localScale;

        LeanTween.delayedCall(delay, () =>
        {
            LeanTween.value(gameObject, (float value) =>
            {

                // X and y go from 1 to 0 regardless of the starting scale; only z is kept.
                gameObject.GetComponent<RectTransform>().localScale = new Vector3(value, value, target_scale.z);

            }, 1.0f, 0.0f, duration)

        .setEaseInOutQuart()
        .setOnComplete(
        () =>
        {

            // The callback may be null; it runs only after the shrink completes.
            if (action != null)
            {
                action();
            }
        });
        });

        
    }
}
