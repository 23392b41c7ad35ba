/*
 * Shop button tied to a GameData item. Ini reuses the item enum value as its ID and spawns a text
 * label showing the cost; SetSoldOut disables the button and blanks that label.
 */
using UnityEngine;

public class GUIShopItem : GUIButton {
	public GameData.ShopItemID m_ItemID;
	public int m_cost = 100;
	
	public GameObject m_NumberPrefab;
	protected GUIText m_number;
	
	public Texture m_SoldOutImage;
	protected GUITexture m_SoldOut;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public override void Ini ()
	{
		base.Ini ();
		
		m_ID = (int)m_ItemID;
		
		Vector3 pos = m_transform.position;
		pos.z = 2;
		GameObject go = (GameObject)Instantiate(m_NumberPrefab,pos,Quaternion.identity);
		m_number = go.GetComponent<GUIText>();
		m_number.text = m_cost.ToString();
		m_number.material.color = new Color(1,1,0.7f);
	}
	
	public override void SetScale (float scale)
	{
		base.SetScale (scale);
	}
	
	public void SetSoldOut()
	{
		SetActiv(false);
		m_number.text = string.Empty;
	}
}
