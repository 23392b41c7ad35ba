/*
 * Shows a number or short numeric string as a row of GUITexture objects, one per character, taking
 * textures from m_numTexs (0-9 for digits, 10 for '-', 11 for '/'). Ini must run first: it caches
 * the transform, allocates eleven slots and lays out the initial value. Character objects are
 * created on demand, reused by later updates, and disabled rather than destroyed when a shorter
 * value is shown. The layout, scale and visibility setters touch only the slots the current string
 * uses.
 */
using System;
using UnityEngine;

[AddComponentMenu("Game/Common/GNumber") ]
public class GNumber : MonoBehaviour 
{
	public Texture[] m_numTexs;
	protected GUITexture[] m_Numbers;
	protected int m_Number=12345;
	protected string m_StringNumber = string.Empty;
	
	protected float m_Scale=1.0f;
	protected Transform m_Trans;
	
	public int m_fontSize=24;
	
	protected bool m_IsShow = true;
	public bool m_AlignCenter;
	
	// Use this for initialization
	void Start () 
	{
		
		
	}
	
	public void Ini(Vector3 pos,int number,bool aligncenter)
	{
		m_Trans = transform;
		
		// Eleven slots fit the longest int text, "-2147483648"; SetStringNumber needs strings of
		// at most this length.
		m_Numbers = new GUITexture[11];
		m_AlignCenter = aligncenter;
		
		SetPosition(pos);
		SetNumber(number);
	}
	
	public void DestroyMe()
	{
		// The character objects are separate root objects, so each is destroyed explicitly before
		// this one.
		for(int i=0;i<m_Numbers.Length;++i)
		{
			if(m_Numbers[i]!=null)
			{
				Destroy(m_Numbers[i].gameObject);
			}
		}
		
		Destroy(gameObject);
	}
	
	public void SetPosition(Vector3 pos)
	{
		m_Trans.position = pos;
	}
	
	public void SetScreenPosition(Vector3 screenpos)
	{
		// Positions are viewport fractions, so the pixel position is converted before the
		// characters are laid out.
		Vector3 pos = Camera.main.ScreenToViewportPoint(screenpos);
		m_Trans.position = pos;
		
		string num = m_StringNumber;
		int i=0;
		int n = num.Length;
		for(;i<n;++i)
		{
			if(m_Numbers[i]==null){continue;}
			
			Vector3 tpos = m_Trans.position;
			if(m_AlignCenter)
			{
				// Each character steps fontSize*scale pixels as a screen fraction; with 24, scale
				// 1, width 800 and three characters the step is 0.03 and the offsets are -0.045,
				// -0.015 and 0.015.
				float fixedValue = (m_fontSize * m_Scale) / Screen.width;	
				tpos.x+= (i*fixedValue-fixedValue*n/2);
			}
			else
			{
				tpos.x+= (i*m_fontSize*m_Scale)/Screen.width;
			}		
				
			m_Numbers[i].transform.position = tpos;
		}	
	}
	
	public void SetScale(float scale)
	{
		m_Scale = scale;
		
		string num = m_StringNumber;
		int i=0;
		int n = num.Length;
		for(;i<n;++i)
		{
			if(m_Numbers[i]==null){continue;}
			Vector3 tpos = m_Trans.position;
			
			// Sizes follow the new scale, with the inset centred on each character's position.
			float width = m_Numbers[i].texture.width*scale;
			float height = m_Numbers[i].texture.height*scale;
			
			m_Numbers[i].pixelInset = new Rect(-width*0.5f,-height*0.5f,width,height);
			
			if(m_AlignCenter)
			{
				float fixedValue = (m_fontSize * m_Scale) / Screen.width;	
				tpos.x+= (i*fixedValue-fixedValue*n/2);
			}
			else
			{
				tpos.x+= (i*m_fontSize*m_Scale)/Screen.width;
			}		
			
			m_Numbers[i].transform.position = tpos;
		}
	}
	
	public void Show(bool isshow)
	{
		m_IsShow = isshow;
		
		string num = m_StringNumber;
		int i=0;
		int n = num.Length;
		if(n<0){return;}
		for(;i<n;++i)
		{
			if(m_Numbers[i]==null){continue;}
			// Only slots of the current string are toggled; m_IsShow is kept so characters created
			// by a later SetNumber follow it.
			m_Numbers[i].enabled = isshow;
		}
	}
	
	//a stronger function
	public void SetNumber(int number)
	{
		// Compares against the last string shown, so an unchanged label is not redrawn; while hidden
		// the new number is kept for Show.
		if(m_StringNumber.CompareTo(number.ToString())==0){return;}		
		
		m_StringNumber = number.ToString();
		m_Number = number;
		
		string num = m_Number.ToString();
		
		int i=0;
		int n = num.Length;
		if(n<0){return;}
		for(;i<n;++i)
		{
			Vector3 tpos = m_Trans.position;
			if(m_AlignCenter)
			{
				float fixedValue = (m_fontSize * m_Scale) / Screen.width;	
				tpos.x+= (i*fixedValue-fixedValue*n/2);
			}
			else
			{
				tpos.x+= (i*m_fontSize*m_Scale)/Screen.width;
			}		
		
			// A new slot gets its own GameObject named after its first character; later values
			// reuse it without renaming.
			if(m_Numbers[i]==null)
			{
				GameObject go = new GameObject();
				go.name = num[i].ToString();
				go.AddComponent("GUITexture");
				m_Numbers[i] = go.GetComponent< GUITexture >();
				
				
			}
			
			m_Numbers[i].enabled = m_IsShow;
			
			// Digit characters index m_numTexs 0..9; a negative number's '-' uses texture 10.
			m_Numbers[i].texture = m_numTexs[num[i]=='-' ? 10 : Convert.ToInt32(num[i].ToString())];
			float width = m_Numbers[i].texture.width*m_Scale;
			float height = m_Numbers[i].texture.height*m_Scale;
			m_Numbers[i].pixelInset = new Rect(-width*0.5f,-height*0.5f,width,height);
		
			m_Numbers[i].transform.position = tpos;
			// Zero scale leaves each character sized purely by its pixel inset.
			m_Numbers[i].transform.localScale = new Vector3(0,0,0);
		}
		// Slots past the new length are hidden, so showing 123 after 12345 hides the last two
		// characters.
		for(int j=i;j<11;++j)
		{
			if(m_Numbers[j]!=null && m_Numbers[j].enabled)
			{
				m_Numbers[j].enabled = false;				
			}
		}
	}
	
	public void SetStringNumber(string number)
	{
		// Compares against the last string shown, so an unchanged label is not redrawn.
		if(m_StringNumber.CompareTo(number)==0){return;}		
		
		m_StringNumber = number;
		
		string num = number.ToString();
		
		int i=0;
		int n = num.Length;
		if(n<0){return;}
		for(;i<n;++i)
		{
			Vector3 tpos = m_Trans.position;
			if(m_AlignCenter)
			{
				float fixedValue = (m_fontSize * m_Scale) / Screen.width;	
				tpos.x+= (i*fixedValue-fixedValue*n/2);
			}
			else
			{
				tpos.x+= (i*m_fontSize*m_Scale)/Screen.width;
			}		
		
			if(m_Numbers[i]==null)
			{
				GameObject go = new GameObject();
				go.name = num[i].ToString();
				go.AddComponent("GUITexture");
				m_Numbers[i] = go.GetComponent< GUITexture >();
				
				
			}
			
			m_Numbers[i].enabled = m_IsShow;
			
			int ext=0;
			
			//process floating string
			if(num[i]=='-')
			{
				ext = 10;
			}
			else if(num[i]=='/')
			{
				ext = 11;
			}
			else
			{
				// Any other character reaches Convert.ToInt32 and throws FormatException, e.g. the
				// '.' in "1.5".
				ext = Convert.ToInt32(num[i].ToString());
			}
			
			m_Numbers[i].texture = m_numTexs[ext];
			float width = m_Numbers[i].texture.width*m_Scale;
			float height = m_Numbers[i].texture.height*m_Scale;
			m_Numbers[i].pixelInset = new Rect(-width*0.5f,-height*0.5f,width,height);
		
			m_Numbers[i].transform.position = tpos;
			m_Numbers[i].transform.localScale = new Vector3(0,0,0);
		}
		for(int j=i;j<11;++j)
		{
			if(m_Numbers[j]!=null && m_Numbers[j].enabled)
			{
				m_Numbers[j].enabled = false;				
			}
		}
	}
}
