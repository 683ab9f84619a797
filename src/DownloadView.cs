/*
 * initWithUrl only stores the address, target folder and type, and nothing runs until show. show
 * puts the dialog under the scene's Canvas and runs download as a coroutine on the dialog's own
 * component, so the download lives only as long as that dialog. download moves the bar each frame,
 * then either unpacks or writes the bytes. On success it fills the bar, tells the listener and
 * adds the start button. Either failure path destroys the dialog first and makes this object
 * ErrorView's listener, so the error's OK ends in ErrorDelegate_buttonClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Downloads one file into a folder while the DLAlertView dialog shows the progress: type 1
/// (Model.DLTYPE_ZIP) unpacks a zip there, type 2 (Model.DLTYPE_FILE) saves the file there. When it
/// is done the listener is told and a start button appears; a failure is shown with ErrorView,
/// whose OK goes back to Home.
/// </summary>
public class DownloadView : ErrorListener {
	public DownloadViewListener listener;
	public Action action;

	string url;
	string dirpath;
	int type;
	GameObject dialog;

	public static DownloadView initWithUrl(string url, string dirpath, int type)
	{
		DownloadView view = new DownloadView();
		view.url = url;
		view.dirpath = dirpath;
		view.type = type;
		return view;
	}

	public void show()
	{
		GameObject canvas = GameObject.Find("Canvas");
		dialog = GameObject.Instantiate(Resources.Load("Prefabs/DLAlertView") as GameObject);
		dialog.transform.SetParent(canvas.transform, false);
		DLAlertView alert = dialog.GetComponent<DLAlertView>();
		alert.titleLabel.text = "ダウンロード中";
		alert.StartCoroutine(download(alert));
	}

	IEnumerator download(DLAlertView alert)
	{
		WWW www = new WWW(url);
		// Polls once a frame until the request ends; progress is a fraction from 0 to 1.
		while (!www.isDone) {
			set_progress(alert, www.progress);
			yield return null;
		}
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			GameObject.Destroy(dialog);
			ErrorView.show(www.error).listener = this;
			yield break;
		}
		try {
			Directory.CreateDirectory(dirpath);
			if (type == Model.DLTYPE_ZIP) {
				using (ZipArchive zip = new ZipArchive(new MemoryStream(www.bytes))) {
					foreach (ZipArchiveEntry entry in zip.Entries) {
						string path = Path.Combine(dirpath, entry.FullName);
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						// Entries with an empty Name are folders, such as "A0010/"; the line above
						// has already made their directory, so only files are extracted,
						// overwriting any file already there.
						if (entry.Name.Length > 0) {
							entry.ExtractToFile(path, true);
						}
					}
				}
			} else {
				// The file keeps the last part of the URL's path: a URL ending in
				// /talk_download/x/hello.mp3 is saved as dirpath/hello.mp3.
				File.WriteAllBytes(Path.Combine(dirpath, Path.GetFileName(new Uri(url).AbsolutePath)), www.bytes);
			}
		} catch (Exception e) {
			GameObject.Destroy(dialog);
			ErrorView.show(e.Message).listener = this;
			yield break;
		}
		set_progress(alert, 1.0f);
		alert.titleLabel.text = "ダウンロード完了";
		if (listener != null) {
			listener.DownloadViewDelegate_finish();
		}
		show_start_button();
	}

	void set_progress(DLAlertView alert, float progress)
	{
		alert.progressView.size = progress;
		// The percent is cut, not rounded: progress 0.457 shows 45%.
		alert.passLabel.text = string.Format("{0}%", (int)(progress * 100));
	}

	void show_start_button()
	{
		GameObject button = new GameObject("start_button");
		button.transform.SetParent(dialog.transform, false);
		button.AddComponent<Text>().text = "スタート";
		button.AddComponent<Button>().onClick.AddListener(() => {
			GameObject.Destroy(dialog);
			if (action != null) {
				action();
			}
			if (listener != null) {
				listener.DownloadViewDelegate_buttonClicked();
			}
		});
	}

	public void ErrorDelegate_buttonClicked()
	{
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("HomeScene");
	}
}
