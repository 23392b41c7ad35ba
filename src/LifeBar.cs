using UnityEngine;

/// <summary>
/// A world-space life bar that floats above a unit and faces the camera. The prefab root holds this
/// component; its optional fill child m_Bar is scaled along X to the life fraction and kept anchored
/// on the left. Without a fill child the root itself is scaled.
/// </summary>
[AddComponentMenu("Game/Common/Life Bar")]
public class LifeBar : MonoBehaviour
{
	public Transform m_Bar;				// fill quad (child); null scales the root
	public float m_Width = 1.0f;		// full bar width in world units (about one tile)
	
	Transform m_Transform;
	Transform m_CamTransform;
	float m_Size = 0.075f;				// bar thickness
	bool m_Shown;
	bool m_ShowKnown;
	
	void Awake()
	{
		m_Transform = transform;
	}
	
	/// <summary>Sets the thickness and the starting fill; the bar stays as it is until Show.</summary>
	public void Ini(float life,float maxLife,float invMaxLife,float size)
	{
		m_Size = size;
		SetFill(life*invMaxLife);
	}
	
	/// <summary>Recomputed from max, which upgrades may change after Ini.</summary>
	public void UpdateLife(float life,float max)
	{
		SetFill(max > 0 ? life/max : 0);
	}
	
	/// <summary>Puts the bar height above pos and turns it to the camera, as GHint does.</summary>
	public void SetPosition(Vector3 pos,float height)
	{
		pos.y += height;
		m_Transform.position = pos;
		
		if(m_CamTransform == null && Camera.main != null)
			m_CamTransform = Camera.main.transform;
		if(m_CamTransform != null)
		{
			Vector3 vrot = new Vector3();
			vrot.y = m_CamTransform.eulerAngles.y;
			vrot.x = m_CamTransform.eulerAngles.x;
			m_Transform.eulerAngles = vrot;
		}
	}
	
	/// <summary>Turns the renderers of the root and its direct children on or off when the value changes.</summary>
	public void Show(bool show)
	{
		if(m_ShowKnown && show == m_Shown)
			return;
		m_ShowKnown = true;
		m_Shown = show;
		
		if(renderer != null)
			renderer.enabled = show;
		for(int i=0;i<m_Transform.childCount;++i)
		{
			Renderer r = m_Transform.GetChild(i).renderer;
			if(r != null)
				r.enabled = show;
		}
	}
	
	void SetFill(float f)
	{
		if(!(f > 0)) f = 0;		// also NaN from a zero max
		if(f > 1) f = 1;
		Transform t = m_Bar != null ? m_Bar : m_Transform;
		Vector3 scale = t.localScale;
		scale.x = f*m_Width;
		scale.y = m_Size;
		t.localScale = scale;
		if(m_Bar != null)
		{
			// Left-anchored: the shrinking fill keeps its left edge at -m_Width/2.
			Vector3 p = m_Bar.localPosition;
			p.x = -(1-f)*m_Width/2;
			m_Bar.localPosition = p;
		}
	}
}
