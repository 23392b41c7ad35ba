/*
 * Extends the button with an item ID, a cost and an optional number display. Ini spawns a GNumber
 * from m_NumberObj showing m_Cost and sets the click ID from m_ItemID. The Show, position and move
 * overrides keep that number beside the button.
 */
using UnityEngine;

public class GUIButtonItem : GUIButton
{
    public GameData.ItemMapID m_ItemID;
    public GameObject m_GuardPrefab;
    public GameObject m_NumberObj;
    public PlayerController.CreationTYPEID m_Creationtype = PlayerController.CreationTYPEID.Guard;

    internal ActionBase m_Guard = null;
    public int m_Data = 0;
    public int m_Cost = 0;
    public int m_index = 0;
    //it is the number display for my cost and lives.
    protected GNumber m_Number = null;
	// Use this for initialization
	void Start () 
    {
        
	}

    /// <summary>
    /// Removes the number display together with the button.
    /// </summary>
    public void DestroyMe()
    {

        if (m_NumberObj != null)
            m_Number.DestroyMe();
        Destroy(gameObject);
    }

    public override void Ini()
    {
        base.Ini();
        if (m_NumberObj != null)
        {
            GameObject new_number = (GameObject)Instantiate(m_NumberObj);
            m_Number = new_number.GetComponent<GNumber>();
            m_Number.Ini(new Vector3(), m_Cost, false);
        }

        // Click results from UpdateState therefore carry the item's map ID cast to int.
        m_ID = (int)m_ItemID;
    }
    public  static new GUIButtonItem CreateButton(GameObject button_prefab, Vector3 position)
    {
        GameObject new_obj = (GameObject)Instantiate(button_prefab, position, Quaternion.identity);
        GUIButtonItem new_button = new_obj.GetComponent<GUIButtonItem>();
        return new_button;
    }

    public override void Show(bool isshow)
    {
        base.Show(isshow);
        if (m_NumberObj != null)
            m_Number.Show(isshow);
    }
    public override void SetScreenPosition(Vector3 screenpos)
    {
        base.SetScreenPosition(screenpos);
        if (m_NumberObj != null)
        {
            m_Number.SetScale(m_Scale);
            // Shifts the number right by m_width times m_Scale times 0.1, which is 10 pixels for a
            // width of 100 at scale 1, and up by half a scaled digit height. The z lift of 3 draws
            // it in front of the button.
            screenpos.x += m_width * m_Scale * 0.1f;
            screenpos.y += m_Number.GetComponent<GNumber>().m_numTexs[0].height * m_Scale * 0.5f;
            screenpos.z += 3;
            m_Number.SetScreenPosition(screenpos);
            m_Number.SetNumber(m_Cost);
        }
    }
    public override bool MoveToTargetPos()
    {
        bool result = base.MoveToTargetPos();
        if (m_NumberObj != null)
        {
            // Repositions the number on every frame of the move from the button's new screen
            // point, here with a z lift of 1.
            Vector3 screenpos = Camera.main.ViewportToScreenPoint(m_transform.position);
            screenpos.x += m_width * m_Scale * 0.1f;
            screenpos.y += m_Number.GetComponent<GNumber>().m_numTexs[0].height * m_Scale * 0.5f;
            screenpos.z += 1;
            m_Number.SetScreenPosition(screenpos);
            m_Number.SetNumber(m_Cost);
        }
        return result;
    }
}
