/*
 * Animates a centred GUITexture title: it fades in from transparent while shrinking from
 * m_StartScale times its texture size down to its real size, the shrink speeding up as
 * m_smallvalue grows each frame.
 */
using UnityEngine;

public class FadeInTitle : MonoBehaviour 
{
	protected GUITexture m_GUI;
	protected float alpha;
	public float m_FadeSpeed = 0.3f;
	public float m_ScaleSpeed = 1.0f;
	public float m_StartScale = 3.0f;
	
	protected float m_smallvalue;
	public float m_SmallValueSpeed = 0.1f;
	
	// Use this for initialization
	void Start () 
	{
		m_GUI = GetComponent<GUITexture>();
		m_GUI.color = new Color(1,1,1,0);
		m_GUI.pixelInset = new Rect(-m_GUI.texture.width*m_StartScale*0.5f,-m_GUI.texture.height*m_StartScale*0.5f,m_GUI.texture.width*m_StartScale,m_GUI.texture.height*m_StartScale);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(alpha<1)
		{
			alpha += m_FadeSpeed*Time.deltaTime;
			
			if(alpha>1)
			{
				alpha = 1;
			}
		}
		
		if(m_StartScale>1)
		{
			m_StartScale-=(m_ScaleSpeed+m_smallvalue)*Time.deltaTime;
			
			if(m_StartScale<1)
			{
				m_StartScale =1;
			}
			
			m_smallvalue +=m_SmallValueSpeed*Time.deltaTime;
			// Once the extra speed passes half the base speed, the base speed is halved.
			if(m_smallvalue>m_ScaleSpeed*0.5f)
			{
				m_ScaleSpeed = m_ScaleSpeed*0.5f;
			}
			
		}
		
		m_GUI.color = new Color(0.5f,0.5f,0.5f,alpha);
		m_GUI.pixelInset = new Rect(-m_GUI.texture.width*m_StartScale*0.5f,-m_GUI.texture.height*m_StartScale*0.5f,m_GUI.texture.width*m_StartScale,m_GUI.texture.height*m_StartScale);
	}
}
