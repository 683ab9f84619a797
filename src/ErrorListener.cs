/// <summary>
/// Told by ErrorView when its OK button is tapped.
/// </summary>
public interface ErrorListener {
	void ErrorDelegate_buttonClicked();
}
