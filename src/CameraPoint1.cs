/*
 * Second orbit target, which GameCamera uses on narrower screens. In big-map mode, Awake places it
 * at the stored GameData X/Y (used as world X/Z) and OnLeaveBigMap stores its current X/Z back.
 */
using UnityEngine;

[AddComponentMenu("Game/Singleton/CameraPoint1")]
public class CameraPoint1 : MonoBehaviour {
	public static CameraPoint1 Instance = null;
	
	public bool m_BigMapMode;
	
	void Awake()
	{
		if(Instance != null)
			Debug.Log("Error:CameraPoint");
		
		Instance = this;
		
		if(m_BigMapMode)
		{
			transform.position = new Vector3(GameData.LastLevelPosX,0,GameData.LastLevelPosY);
		}
	}
	
	public void OnLeaveBigMap()
	{
		if(m_BigMapMode)
		{
			GameData.LastLevelPosX = transform.position.x;
			GameData.LastLevelPosY = transform.position.z;
		}
	}
	
	void OnDisable()
	{
		Instance = null;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position,"CameraPoint1.tif");
	}
}
