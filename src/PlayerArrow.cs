/*
 * Ini caches the renderer and the truncated X/Z cell, and must run before Show, which toggles that
 * renderer and remembers the choice.
 */
using UnityEngine;

public class PlayerArrow : MonoBehaviour {
	private Renderer m_renderer;
	
	public int X;
	public int Z;

	public int TYPEID;

	private bool m_show = true;
	// Use this for initialization
	void Start ()
	{
	}
	
	public void Ini()
	{
		m_renderer = GetComponent<Renderer>();
		X = (int)transform.position.x;
		Z = (int)transform.position.z;
	}
	
	public void Show(bool isshow)
	{
		m_show = isshow;
		m_renderer.enabled = isshow;
	}
}
