using UnityEngine;

public class GUIButtonManager : MonoBehaviour
{
    public GameObject[] m_ButtonPrefabs;
    //the buttons prefabs must be set, or the button will not work.
    public System.Collections.ArrayList m_Buttons = new System.Collections.ArrayList();
     internal GUIButton m_ActivButton;
	
	void Start () 
	{
		
	}

    public virtual void Initialize()
    {
        // Each call appends a new set of buttons and keeps the existing ones.
        for (int i = 0; i < m_ButtonPrefabs.Length; i++)
        {
            GameObject obj = (GameObject)Instantiate(m_ButtonPrefabs[i]);
            GUIButton button = obj.GetComponent<GUIButton>();
            //can use it to sort by setting the index.
            m_Buttons.Add(button);
        }
    }

	/// Updates the buttons it can use for the hero.
    public virtual int UpdateButtons() 
	{
        int result = -1;
		// Every button is polled each frame so hover skins stay right. A later button with a click
		// or focus overwrites an earlier result.
		foreach(GUIButton button in m_Buttons)
		{
			int ret = button.UpdateState();
			// CLICKDISABLE and -1 are never reported.
			if(ret>= 0||ret == GUIButton.m_FocusID)
				result = ret;
		}
        return result;
    }

    public virtual void SetOnActiv(int butid, bool isactiv)
    {
        if (m_ActivButton != null)
        {
            m_ActivButton.SetOnActiv(false);
        }
        // butid is a list position, not m_ID. The previously held button is released first.
        m_ActivButton = (GUIButton)m_Buttons[butid];
        m_ActivButton.SetOnActiv(isactiv);
    }
}
