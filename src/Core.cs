/*
 * Static helpers for game scripts: spawning 3D and screen text from prefabs, building GUITexture
 * sprites, starting music on an idle source, loading a level or reporting its streaming progress,
 * computing and wrapping compass-style angles, an MD5 hex digest and a screen-to-viewport
 * conversion. None keeps state between calls.
 */
using UnityEngine;

[AddComponentMenu("Game/Common/Core") ]
public class Core : MonoBehaviour 
{
	public const float RadToDeg = 180.0f / Mathf.PI;
	
	//********************************************************************
    // CreateText(3) function
    //********************************************************************
    public static TextMesh CreateText3D(GameObject Txt3D, Vector3 pos, Color c, string content)
    {
		GameObject clone = Instantiate(Txt3D, pos, Quaternion.identity) as GameObject;
        TextMesh tx = (TextMesh)clone.GetComponent ("TextMesh");
        tx.text = content;
        tx.renderer.material.color = c;
        return tx;
    }

    public static GUIText CreateText2D(GameObject TxtObject, Vector3 pos, Color c, string content)
    {
        GUIText gt = (GUIText)(Instantiate(TxtObject) as GameObject).GetComponent ("GUIText");
        gt.text = content;
        gt.transform.position = pos;
        gt.material.color = c;
        return gt;
    }
	
	public static GameObject CreateGUITexture(Texture texture,float scale,bool isCenter)
	{
		GameObject gobj = new GameObject();
		gobj.name = "sprite";
		gobj.AddComponent("GUITexture");
		GUITexture tex = (GUITexture)gobj.GetComponent("GUITexture");
		tex.texture = texture;
		if(isCenter)
		{
			// Centred mode shifts the inset by half its size so the object's position marks the
			// image middle, e.g. a 128-pixel-wide texture at scale 0.5 gives x -32 and width 64.
			tex.pixelInset = new Rect(-tex.texture.width*scale/2,-tex.texture.height*scale/2,tex.texture.width*scale,tex.texture.height*scale);
		}
		else
		{
			tex.pixelInset = new Rect(0,0,tex.texture.width*scale,tex.texture.height*scale);
		}
		
		// A zero scale leaves the GUITexture sized only by its pixel inset.
		tex.transform.localScale = new Vector3(0,0,0);
		
		return gobj;
	}
	
	public static void LoopMusic(AudioSource source,AudioClip music)
	{
		// Only an idle source gets the clip, so calling this every frame restarts the music after
		// it ends without cutting into what is playing.
		if(!source.isPlaying)
		{
			source.clip = music;
			source.Play();
		}
	}
	
	//**************************************************************
   	// LoadLevel: for smooth transition
   	//**************************************************************
   	public static float LoadLevel(string levelname)
   	{
    	// check if the level is loaded
    	if(Application.CanStreamedLevelBeLoaded(levelname))
    	{
        	// level is loaded then load it and change to the scene immediatelly  	
        	Application.LoadLevel(levelname);
			return 1.0f;
    	}
    	else
    	{
      	// level is not loaded yet, then return the streaming progress only
      		float progress = Application.GetStreamProgressForLevel(levelname);
      
      		return progress;
    	}
   	}
	
	/// <summary>
	/// Bearing from pos1 to pos2 on the XZ plane in degrees 0..360, clockwise from +Z toward +X; y
	/// is ignored and coincident points give 0.
	/// </summary>
	public static float PolarAngle2D(Vector3 pos1,Vector3 pos2)
	{
		float deltaX = pos2.x-pos1.x;
		float deltaZ = pos2.z-pos1.z;
		
		float g = Mathf.Sqrt(deltaX*deltaX+deltaZ*deltaZ);
		if(g==0)
		{
			return 0;
		}
       	// Asin only spans -90..90, so the quadrant is fixed below: (-1,-1) gives -45, then -45-180
       	// = -225, negated to 225; (-1,0) gives -90 + 360 = 270.
       	float res = RadToDeg * Mathf.Asin(deltaX/g);
		
		if(deltaZ<0)
		{
			res-=180;
			res*=-1;
		}
		else if(deltaX<0 && deltaZ>=0)
		{
			res+=360;
		}

        return res;
	}
	
	/// <summary>
	/// Maps any angle into 0..360 with 360 excluded, e.g. 725 - 360*2 = 5; the cast truncates
	/// toward zero, so -30 keeps 0 turns and becomes 330.
	/// </summary>
	public static float WrapAngle(float angle)
	{
		if(angle>=360)
		{
			return angle - 360*(int)(angle/360);
		}
		else if(angle<0)
		{
			// Wrapped once more, so an exact negative multiple such as -360 yields 0, not 360.
			return WrapAngle(angle - 360*(int)(angle/360)+360);
		}
		return angle;
	}
	
	public static string Md5Sum(string strToEncrypt)
	{
	    System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
	    byte[] bytes = ue.GetBytes(strToEncrypt);
	
	    // hash bytes
	    System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
	    byte[] hashBytes = md5.ComputeHash(bytes);
	
	    // Convert the hash bytes to a string (base 16)
	    string hashString = "";
	
	    for (int i = 0; i < hashBytes.Length; i++)
	    {
	        hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
	    }
	
	    return hashString.PadLeft(32, '0');
	}
	
	public static Vector3 ScreenToViewPort(Vector3 screenPos)
	{
		return Camera.main.ScreenToViewportPoint(screenPos);
	}

}
