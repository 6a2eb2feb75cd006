/*
 * Handlers that play this object's audio at a parsed volume or tint its material yellow.
 */
using UnityEngine;

public class CallbackExample : MonoBehaviour {
	void PlaySound(string volume)
	{
        Debug.Log("called back");
		GetComponent<AudioSource>().volume = float.Parse(volume);
		GetComponent<AudioSource>().Play();
	}

	void ChangeToYellow()
	{
		GetComponent<Renderer>().material.color = Color.yellow;
	}
}
