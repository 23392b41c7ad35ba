/*
 * Floating text label: after Initialize sets its text, position and colour, it drifts upward,
 * fades out at alphaSpeed, turns to the main camera's pitch and yaw, and is destroyed half a
 * second after reaching zero opacity.
 */
using UnityEngine;

[AddComponentMenu("Game/Common/Graphic Hint") ]
public class GHint :  MonoBehaviour
{
	Transform m_transform;
	
	public float offsetSpeed = 0.5f;
	public float alphaSpeed = 1.0f;
	float m_alpha=1.0f;
	Color m_color = new Color(1.0f,1.0f,1.0f,1);
	Transform m_CamTransform;
	
	TextMesh m_Text;
	
	/// <summary>
	/// Components are cached in Awake so Initialize can be called right after instantiation, before
	/// Start runs.
	/// </summary>
	void Awake()
	{
		m_transform = transform;
		m_Text = (TextMesh)(gameObject.GetComponent("TextMesh"));
	}
	
	void Start()
	{
		m_CamTransform = Camera.main.transform;
	}
	
	void Update()
	{
		Vector3 pos = m_transform.position;
		pos.y+=offsetSpeed*Time.deltaTime;
		m_transform.position = pos;
		
		
		//change color
		m_color.a = m_alpha;
		renderer.materials[0].color = m_color;
		
		if(m_alpha<=0)
		{
			Destroy(gameObject,0.5f);
			return;
		}
		
		m_alpha-=alphaSpeed*Time.deltaTime;
		if(m_alpha<0)
		{
			m_alpha = 0;
		}
		
		//set rotate use camera's rotation
		Vector3 vrot = new Vector3();
		vrot.y = m_CamTransform.eulerAngles.y;
		vrot.x = m_CamTransform.eulerAngles.x;
		m_transform.eulerAngles = vrot;
	}
	
	public void Initialize(string info,Vector3 pos,Vector3 color,int size)
    {
        m_Text.text = info;
        m_transform.position = pos;
		
		m_color = new Color(color.x,color.y,color.z,m_alpha);
    }
}
