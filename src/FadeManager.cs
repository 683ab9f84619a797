/*
 * Moves the game between scenes and survives each load itself. Every public load method records
 * the current scene name in PlayerPrefs and unloads unused assets, then either loads at once or
 * runs TransScene. TransScene fades a white overlay in on the root Canvas, loads the scene, waits
 * for it to become active, then fades a fresh overlay out there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    /// <summary>
    /// Default fade length in seconds for LoadLevel(string); TransScene declares its own local of
    /// the same name to count elapsed time.
    /// </summary>
    private float time = 0.5f;
    string active_scene;
    bool isPaused = false;
    float bak_time;

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<FadeManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }
        // Persisting lets TransScene keep running after LoadScene replaces the old scene.
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            if (!isPaused)
            {
                isPaused = true;
                bak_time = Time.time;
            }
            else
            {
                // GetKey is true on every held frame, so the flag cycles: true at first press,
                // false on the first frame more than 2 s later, then true again.
                if(Time.time - bak_time > 2.0f)
                {
                    isPaused = false;
                }
                else
                {
                    Debug.Log("time:" + (Time.time - bak_time));
                }
            }
        }
    }

    private void save_scene()
    {
        active_scene = SceneManager.GetActiveScene().name;
        PlayerPrefs.SetString("active_scene", active_scene);
        PlayerPrefs.Save();
        Resources.UnloadUnusedAssets();
    }

    public void LoadLevel(string scene, float interval)
    {
        save_scene();
        StartCoroutine(TransScene(scene, interval));
    }

    public void LoadLevel(string scene)
    {
        save_scene();
        StartCoroutine(TransScene(scene, time));
    }

    public void LoadLevelNoFade(string scene)
    {
        save_scene();
        SceneManager.LoadScene(scene);
    }

    private IEnumerator TransScene(string scene, float interval)
    {
        float time = 0;
        RawImage raw = SetFadeObject();
        while (time <= interval)
        {
            // Alpha rises as time/interval: an interval of 0.5 with 0.25 s elapsed gives 0.5, and
            // Lerp clamps any overshoot on the last frame to 1.
            raw.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, time / interval));
            time += Time.deltaTime;
            yield return 0;
        }

        active_scene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(scene);

        while (SceneManager.GetActiveScene().name != scene)
        {
            yield return 0;
        }

        time = 0;
        // The first overlay went with the old scene's Canvas, so a new one is made. A new RawImage
        // starts opaque white, which hides the new scene during the 0.5 s realtime wait.
        raw = SetFadeObject();
        yield return new WaitForSecondsRealtime(0.5f);
        while (time <= interval)
        {
            if(raw != null)
            {
                raw.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, time / interval));
            }
            time += Time.deltaTime;
            yield return 0;
        }
        
        UnityEngine.Object.Destroy(raw);
    }

    private RawImage SetFadeObject()
    {
        GameObject fade = new GameObject();
        fade.name = "FadeObject";

        // Needs a root-level object named Canvas in the active scene; the anchors then stretch the
        // overlay over it.
        fade.transform.SetParent(GameObject.Find("/Canvas").transform);
        var rect = fade.AddComponent<RectTransform>();
        rect.anchorMax = new Vector2(1, 1);
        rect.anchorMin = new Vector2(0, 0);
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);
        rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);

        rect.anchoredPosition = new Vector2(0, 0);

        var image = fade.AddComponent<RawImage>();
        image.raycastTarget = true;
        return image;
    }
}
