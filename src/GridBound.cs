using UnityEngine;

[AddComponentMenu("GridWorld/GridBound")]
public class GridBound : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Draw node in editor
	 void  OnDrawGizmos ()
	 {
		// Shows this bound marker in the Scene view.
		Gizmos.DrawIcon(transform.position,"CBound.tif" );
	 }
}
