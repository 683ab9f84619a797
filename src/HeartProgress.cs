using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no state, and its Awake and Update do nothing.
/// </summary>
public class HeartProgress : MonoBehaviour {

	void Awake()
	{
	}

	// Update is called once per frame
	void Update () {

	}

}
