/*
 * Orbit camera around a camera point. Start picks CameraPoint or CameraPoint1 by screen width;
 * LateUpdate eases rotation, field of view and distance toward the current mode and then calls
 * Follow; Control moves and clamps the point from mouse input. ChangeCameraMode toggles between
 * NORMAL and PERSPECTIV and leaves the other modes as they are.
 */
using UnityEngine;

[AddComponentMenu("Game/Singleton/GameCamera")]
public class GameCamera : MonoBehaviour {
	
	public bool m_LimitCamera;

	public Transform m_LimitsTop;

	public Transform m_LimitsBottom;

	public Transform m_LimitsLeft;

	public Transform m_LimitsRight;
	
	public CameraModeID m_CMode;
	
	public float FOV =40;
	public float m_distance=24.5f;
	public Vector3 m_rot = new Vector3(-55,215,0);
	
	
	public enum CameraModeID{
		NORMAL=0,
		FRONT=1,
		UNCHANGE=2,
		PERSPECTIV=3,
	}

	private enum DISTTYPE{
		NORMAL,
		FAR,
	}
	
	private Transform m_Transform;
	private Transform m_CameraPoint;
	private DISTTYPE m_distType;
	
	private float targetRot;
	
	protected float m_ChaneModeSpeed = 300;
	// Use this for initialization
	void Awake () {
		Camera.main.fieldOfView = FOV;
		
		//调整镜头之间的距离！！！
		float scalex = Screen.width/1024.0f;
		// Above 768 pixels wide the distance ends at 18; narrower screens scale it by 0.8, so 24.5
		// becomes 19.6.
		if(scalex > 0.75f)
		{
			scalex = 0.75f;
			m_distance = (m_distance - 2)*scalex;
			m_distance = 18;
		}
		else
		{
		m_distance*=0.8f;
		}

		//调整镜头偏转角度
		if(m_CMode == CameraModeID.NORMAL)
			m_rot = new Vector3(-55,215,0);
		else if(m_CMode == CameraModeID.FRONT)
			m_rot = new Vector3(-55,180,0);
	}
	
	void Start()
	{
		m_Transform = transform;
		
		// Screens wider than 819.2 pixels use CameraPoint with FOV 40, otherwise CameraPoint1 with
		// FOV 35, so the matching instance must exist. A non-positive FOV is kept as it is.
		if(Screen.width/1024.0f > 0.8f)
		{
			m_CameraPoint = CameraPoint.Instance.transform;
			if(FOV > 0.0f)
				FOV = 40;
			
			Camera.main.fieldOfView = FOV;
		}
		else
		{
			m_CameraPoint = CameraPoint1.Instance.transform;
			if(FOV > 0.0f)
			{
				FOV = 35;
			}
			
			Camera.main.fieldOfView = FOV;
		}

		
		Follow();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void LateUpdate()
	{
		// NORMAL eases yaw up to 215 and pitch down to -55 at m_ChaneModeSpeed degrees per second
		// (6 degrees in a 0.02 s frame at 300), clamping at the targets.
		if(m_CMode == CameraModeID.NORMAL)
		{
			Camera.main.fieldOfView = 35;
			m_distance = 18;
			if(m_rot.y < 215 || m_rot.x > -55)
			{
				Vector3 v = m_rot;
				v.y += Time.deltaTime*m_ChaneModeSpeed;
				if(v.y >= 215)
					v.y = 215;
				
				v.x -= Time.deltaTime*m_ChaneModeSpeed;
				if(v.x <= -55)
					v.x = -55;
				
				m_rot = v;
			}
		}
		else if(m_CMode == CameraModeID.FRONT)
		{
			if(m_rot.y > 180)
			{
				Vector3 v = m_rot;
				v.y -= Time.deltaTime*m_ChaneModeSpeed;
				if(v.y <= 180)
					v.y = 180;
			
			
				m_rot = v;
			}
		}
		else if(m_CMode == CameraModeID.PERSPECTIV)
		{
			Camera.main.fieldOfView = 45;
			m_distance = 13;
			if(m_rot.x < -28)
			{
				Vector3 v = m_rot;
				v.x += Time.deltaTime*m_ChaneModeSpeed;
				if(v.x >= -28)
					v.x = -28;
				
				m_rot = v;
			}
		}
		Follow();
	}
	
	private void Follow()
	{
		m_Transform.position = m_CameraPoint.position;
		m_Transform.eulerAngles = m_rot;
		// Moving along the rotated forward axis makes m_rot the direction from the point to the
		// camera, and LookAt then turns the camera back to face the point.
		m_Transform.Translate(0,0,m_distance);
		transform.LookAt(m_CameraPoint);
	}
	
	[ContextMenu("Build")]
	private void Build()
	{
		if(m_CameraPoint == null)
			m_CameraPoint = GameObject.FindGameObjectWithTag("CameraPoint").transform;
		
		transform.position = m_CameraPoint.position;
		transform.eulerAngles = m_rot;
		transform.Translate(0,0,m_distance);
		transform.LookAt(m_CameraPoint);
	}
	
	public void Control(bool mouse ,float mx,float my)
	{
		//PC
		if(mouse)
		{
			//world view左右移动！！
			if(mx != 0)
			{
				// Horizontal drag moves the point sideways along the camera yaw minus 90; vertical
				// drag moves it along the camera yaw. Translate is local, so the yaw is set first.
				Vector3 v = m_Transform.eulerAngles;
				v.x = v.z = 0;
				v.y-=90.0f;
				m_CameraPoint.eulerAngles = v;
				m_CameraPoint.Translate(0,0,mx);
			}
			
			if(my != 0)
			{
				//world view前后移动！！！
				Vector3 v = m_Transform.eulerAngles;
				
				v.x = v.z = 0;
				m_CameraPoint.eulerAngles = v;
				m_CameraPoint.Translate(0,0,-my);
			}
		}
		
		//限制摄像机的活动范围！！！
		Vector3 nowP=m_CameraPoint.position;
		// Clamps Z between the right and left markers and X between the bottom and top markers;
		// this runs even without mouse input.
		if(m_LimitCamera)
		{
			if(nowP.z > m_LimitsLeft.position.z)
			{
				nowP.z=m_LimitsLeft.position.z;
			}else if(nowP.z < m_LimitsRight.position.z)
			{
				nowP.z=m_LimitsRight.position.z;
			}
			
			if(nowP.x < m_LimitsBottom.position.x)
			{
				nowP.x=m_LimitsBottom.position.x;
			}else if(nowP.x > m_LimitsTop.position.x)
			{
				nowP.x=m_LimitsTop.position.x;
			}
			
			m_CameraPoint.position = nowP;
		}
	}
	
	public void ChangeCameraMode()
	{
		if(m_CMode == CameraModeID.NORMAL)
		{
			m_CMode = CameraModeID.PERSPECTIV;
		}
		else if(m_CMode == CameraModeID.PERSPECTIV)
		{
			m_CMode = CameraModeID.NORMAL;	
		}
	}
}
