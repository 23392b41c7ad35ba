using UnityEngine;

/// <summary>
/// Card component that currently has no behaviour.
/// </summary>
public class ItemCard : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
