/*
 * Centers the GUITexture on its position, sizing its inset to the texture's pixels.
 */
using UnityEngine;

public class AutoImageSize : MonoBehaviour 
{
	void Start()
	{
		guiTexture.pixelInset = new Rect(-guiTexture.texture.width/2,-guiTexture.texture.height/2, guiTexture.texture.width,guiTexture.texture.height);
	}
	
	void Update()
	{
	}
}
