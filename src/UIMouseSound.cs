/*
 * Hover feedback for a UI element. On enter it plays the object's AudioSource, if it has one, and
 * tints the remembered child graphics with the hover colour; on exit it gives them the normal
 * colour. Only graphics recorded by SaveImagesOpacity change, so nothing is tinted before it has
 * been called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMouseSound : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public Color ChildrenColorHover = new Color(1, 0.39607843F, 0.39607843F, 1);
	public Color ChildrenColorNormal = Color.white;

	private Dictionary<Graphic, Color> children = new Dictionary<Graphic, Color>();

	// remembers the colour of every Image and Text below root
	public void SaveImagesOpacity(Transform root)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			// Only the first Graphic of each descendant is recorded; root's own Graphic is not.
			Graphic graphic = root.GetChild(i).GetComponent<Graphic>();
			if (graphic != null)
				children[graphic] = graphic.color;
			SaveImagesOpacity(root.GetChild(i));
		}
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		if (GetComponent<AudioSource>() != null)
			GetComponent<AudioSource>().Play();
		SetChildrenColor(ChildrenColorHover);
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		SetChildrenColor(ChildrenColorNormal);
	}

	// each child keeps its remembered opacity
	void SetChildrenColor(Color color)
	{
		foreach (KeyValuePair<Graphic, Color> child in children)
		{
			child.Key.color = new Color(color.r, color.g, color.b, child.Value.a);
		}
	}
}
