/*
 * A pickup whose Excute only destroys its own game object; m_Point is not read here.
 */
using UnityEngine;

public class ItemGold : ItemBase
{
    public int m_Point = 20;

	// Use this for initialization
	void Start ()
	{
        Serialized();
    }

    void Update()
    {
    }


    public override void Excute()
    {
        GameObject.Destroy(this.gameObject);
    }

}
