/*
 * Scrolls one material's main texture vertically; id indexes the renderer's materials, and
 * increment is the offset per frame at 60 fps.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {
	public float increment;
	public int id;
	Material mat;
	float offset;

	void Start () {
		mat = GetComponent<Renderer> ().materials[id];
	}

	void Update () {
		offset += increment * Time.deltaTime * 60;
		mat.SetTextureOffset ("_MainTex", new Vector2 (0, offset));
	}
}
