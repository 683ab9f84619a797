using UnityEngine;

public class MyUtil
{
	/// <summary>
	/// The folder that holds downloads, saves and databases (Model's folders).
	/// </summary>
	public static string getFilePath()
	{
		return Application.persistentDataPath;
	}
}
