/*
 * Makes an object and its child meshes pulse with a yellow glow. On start it walks the transform
 * tree, collecting every MeshRenderer and switching its materials to realtime emission. Each
 * physics step then writes a pulsing emission color to every collected renderer's materials.
 * Deactivate sets emission to black and removes the component.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hightlighter : MonoBehaviour {

	private List<Material> materials;
	private List<MeshRenderer> renderers;
	private float ems;

	[HideInInspector] public float maxBright = 1;

	// Use this for initialization
	void Start () {
		materials = new List<Material> ();
		renderers = new List<MeshRenderer> ();
		FindMaterials(transform);
	}

	/// <summary>
	/// Recurses through all descendants. Emission must be enabled on each material for the
	/// _EmissionColor writes to show.
	/// </summary>
	void FindMaterials(Transform root)
	{
		MeshRenderer[] rends = root.GetComponents<MeshRenderer>();
		foreach (MeshRenderer m in rends) {
			renderers.Add (m);
			foreach (Material mat in m.materials) {
				mat.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
				mat.EnableKeyword ("_EMISSION");
				materials.Add (mat);
			}
		}
		for (int i = 0; i < root.childCount; i++) {
			Transform child = root.GetChild(i);
			rends = child.GetComponents<MeshRenderer>();
			foreach (MeshRenderer m in rends) {
				renderers.Add (m);
				foreach (Material mat in m.materials) {
					mat.globalIlluminationFlags = MaterialGlobalIlluminationFlags.RealtimeEmissive;
					mat.EnableKeyword ("_EMISSION");
					materials.Add (mat);
				}
			}
			FindMaterials(child);
		}
	}

	void FixedUpdate()
	{
		// PingPong swings between 0 and 0.5, taking one second each way. At Time.time 1 it peaks
		// at 0.5 and at 2 it is back to 0; maxBright scales the peak.
		ems = Mathf.PingPong (Time.time / 2f, 0.5f);
		Color brightYellow = Color.yellow * maxBright;
		Color hightlight = brightYellow * ems;
		hightlight.a = 255;
		foreach (MeshRenderer mr in renderers)
		{
			if(mr != null)
			foreach (Material m in mr.materials)
			{
				m.SetFloat("_EmissionScaleUI", 1);
				m.SetColor("_EmissionColor", hightlight);
			}
		}
	}

	public void Deactivate()
	{
		ems = 0;
		Color hightlight = Color.yellow * ems;
		hightlight.a = 255;
		foreach (MeshRenderer mr in renderers)
		{
			foreach (Material m in mr.materials)
			{
				m.SetFloat("_EmissionScaleUI", 1);
				m.SetColor("_EmissionColor", hightlight);
			}
		}
		// Removes only this component, so the glow stays off afterwards.
		Destroy (this);
	}
}
