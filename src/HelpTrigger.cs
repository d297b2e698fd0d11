/*
 * Shows the menu's help panel with this trigger's text while a Player-tagged collider is inside,
 * and hides the panel when that collider leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpTrigger : MonoBehaviour {

	[Multiline]
	public string HelpText = string.Empty;

	private GameObject helpScreen;

	// Use this for initialization
	void Start () {
		helpScreen = FindObjectOfType<GameMenu> ().HelpScreen;
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player") {
			helpScreen.SetActive (true);
			// Looks up the panel's child named Text on each entry and overwrites its label.
			helpScreen.transform.Find ("Text").GetComponent<Text> ().text = HelpText;
		}
	}

	void OnTriggerExit (Collider other)
	{
		if (other.tag == "Player") {
			helpScreen.SetActive (false);
		}
	}
}
