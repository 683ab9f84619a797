/*
 * Spins five hearts in turn, one full Y-axis turn each half second, as a loading animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartLoadController : MonoBehaviour {

	[SerializeField]
	GameObject[] hearts;
	int count;
	float timeElapsed;

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
    {
		timeElapsed += Time.deltaTime;

		if (timeElapsed >= 0.5f) {
			// Copies the index so the tween keeps the index of the heart it started with after
			// count moves on. count cycles from 0 to 4.
			int heart = count;
			LeanTween.value(gameObject, value=>{
				hearts[heart].transform.localRotation=Quaternion.Euler(0, value, 0);
			}, 0f, 360f, 0.4f).setEaseInOutQuart();
			count = (count + 1) % 5;
			timeElapsed = 0;
		}
	}

}
