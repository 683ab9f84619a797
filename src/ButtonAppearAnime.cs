/*
 * Gives the object a pop-in as it starts: two chained 0.15-second tweens shrink it to half size,
 * grow it past its resting size while dimming it, then settle it back while restoring full
 * opacity. The object needs a CanvasGroup.
 */
using UnityEngine;
/// <summary>
/// ボタン機能強化 - MonoBehaviour
/// </summary>
/// <remarks>膨らみ縮み</remarks>
public class ButtonAppearAnime : MonoBehaviour {

	// Use this for initialization
	void Start () {

        Vector3 default_scale = gameObject.transform.localScale;
        // For a resting scale of 1.0 the object starts at 0.5; only x and y change, z is kept.
        gameObject.transform.localScale = new Vector3(default_scale.x * 0.5f, default_scale.y * 0.5f, default_scale.z);



        LeanTween.value(gameObject, (float value) =>
        {
            float offset_scale = value * 0.6f;

            gameObject.transform.localScale = new Vector3(default_scale.x * 0.5f + offset_scale, default_scale.y * 0.5f + offset_scale, default_scale.z);
            // At the end of this tween a 1.0 scale reaches 1.1 (0.5 + 0.6) and alpha has dropped
            // from 1 to 0.7.
            gameObject.GetComponent<CanvasGroup>().alpha = 1f - 0.3f * value;


        }, 0, 1.0f, 0.15f)

                .setEaseInOutQuart()
                .setOnComplete(
                () =>
                {
                    LeanTween.value(gameObject, (float value) =>
                    {
                        // Eases from the 1.1 peak back to 1.0 while alpha climbs from 0.7 back to
                        // 1.
                        float offset_scale = (1.0f - value) * 0.1f;
                        gameObject.transform.localScale = new Vector3(default_scale.x + offset_scale, default_scale.y + offset_scale, default_scale.z);
                        gameObject.GetComponent<CanvasGroup>().alpha = 0.7f+0.3f*value;

                    }, 0, 1.0f, 0.15f)

                            .setEaseInOutQuart()
                            .setOnComplete(
                            () =>
                            {

                            });
                });
    }



}
