using UnityEngine;
using System.Collections;

/// <summary>
/// Shared base for item boxes, holding the window image, the card list and the grid size.
/// </summary>
public class ItemBoxBase : MonoBehaviour {
	public Texture	m_ItemWindowImage;
	
	protected GUITexture	m_ItemWindowImage_Inst;
	//actual card
	protected ArrayList m_CardList;

	//row&coloum count
	public int			m_row=1;
	public int			m_col=1;
	//card size
	public float		m_CardSize = 40;
	// Use this for initialization
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
