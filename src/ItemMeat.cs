/*
 * A meat pickup whose Excute passes its point value, truncated to int, to
 * PlayerController.UpdateMeat and then destroys itself.
 */
using UnityEngine;

public class ItemMeat : ItemBase
{
    public float m_Point = 20f;

	// Use this for initialization
	void Start ()
	{
        Serialized();
    }

    void Update()
    {
        UpdateAction();
    }

    public override void Initialize(float point)
    {
        // Example: a point value of 20.7 is credited as 20 when Excute runs.
        m_Point = point;
    }


    public override void Excute()
    {
        PlayerController.Inst.UpdateMeat(this, (int)m_Point);
        GameObject.Destroy(this.gameObject);
    }

}
