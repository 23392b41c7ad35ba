using UnityEngine;

/// <summary>
/// Item box variant built on ItemBoxBase with no behaviour of its own.
/// </summary>
public class ItemBoxToolbarAuto : ItemBoxBase {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
