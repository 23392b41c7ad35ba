/*
 * Marks the point the game camera orbits. In big-map mode, Awake restores its position from
 * GameData and OnLeaveBigMap writes it back, so the map reopens where it was left.
 */
using UnityEngine;

[AddComponentMenu("Game/Singleton/CameraPoint")]
public class CameraPoint : MonoBehaviour {
	public static CameraPoint Instance = null;
	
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
		Gizmos.DrawIcon(transform.position,"CameraPoint.tif");
	}
}
