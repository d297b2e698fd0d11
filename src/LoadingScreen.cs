/*
 * Each time the object is enabled, its Image shows a sprite picked at random from Images.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

    public Sprite[] Images;
	// Use this for initialization
	void Start () 
	{
	}

    void OnEnable()
    {
        GetComponent<UnityEngine.UI.Image>().sprite = Images[UnityEngine.Random.Range(0, Images.Length)];
    }
}
