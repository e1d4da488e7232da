/*
 * Scrolls this renderer's main texture sideways by elapsed game time times scrollSpeed, every
 * frame.
 */
using UnityEngine;

public class AnimateTexture : MonoBehaviour 
{
	public Renderer rend;
	public float scrollSpeed = 0.5f;


	void Start ()
	{
		rend = GetComponent<Renderer>();
	}

	void Update () 
	{
		float offset = Time.time * scrollSpeed;
		rend.material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
	}
}
