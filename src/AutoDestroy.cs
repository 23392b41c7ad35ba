using UnityEngine;

[AddComponentMenu("Game/Common/Auto Destroy") ]
public class AutoDestroy : MonoBehaviour 
{
	public float m_showTime=3;
	
	// Update is called once per frame
	void Update () 
	{
		// Counts down frame time; the object is removed on the first frame below zero.
		m_showTime-=Time.deltaTime;
		if(m_showTime<0)
		{
			Destroy(gameObject);
		}
	}
}
