/// <summary>
/// Told by DownloadView when its download is done and when its start button is tapped.
/// </summary>
public interface DownloadViewListener {
	void DownloadViewDelegate_finish();
	void DownloadViewDelegate_buttonClicked();
}
