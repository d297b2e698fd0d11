using UnityEngine;
using UnityEngine.EventSystems;

public class LinkButton : MonoBehaviour, IPointerDownHandler {

	public string URL = "http://www.";

	public void OnPointerDown (PointerEventData eventData) {
		Link link = new Link();
		link.OpenLinkJSPlugin(URL);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
