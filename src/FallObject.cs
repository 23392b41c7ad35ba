/*
 * An object that drops from 3 units above its target. Each main-state frame it runs the base
 * lifetime countdown and moves down by m_MoveSpeed. Once below 0.2, or -0.4 over water cells, it
 * spawns an impact effect and destroys itself. Damage comes from the inherited trigger handling
 * while it falls.
 */
using UnityEngine;

public class FallObject : AttackObject
{
    public Transform m_ExplosionEffects;
    // Use this for initialization
    void Start()
    {
        if (m_Sound != null && GameManager.Inst != null && GameManager.IsState(GameManager.MAIN.Instance) && GameData.EnableSound)
            audio.PlayOneShot(m_Sound);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateAction();
        UpdateMesh();

    }

    public override void Initialize(Vector3 tarpos, ActionBase owner, ActionBase.PlayerGroupID group)
    {
        base.Initialize(tarpos, owner, group);

        // Example: from a target at y 0 with m_MoveSpeed 2, the object falls below 0.2 after about
        // 1.4 s, before the default 3 s lifetime ends.
        m_TargetPos.y += 3f;
        m_Transform.position = m_TargetPos;
        UpdateMesh();
    }


    protected override void UpdateAction()
    {
        if (!GameManager.IsState(GameManager.MAIN.Instance))
        {
            return;
        }

        base.UpdateAction();

        m_Transform.Translate(new Vector3(0f, -m_MoveSpeed * Time.deltaTime, 0f));

        float lowestHeight = 0.2f;
        GWUtility.MapData mp = GWUtility.Instance.GetData(m_Transform.position.x, m_Transform.position.z);
        if (mp != null && mp.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
        {
            lowestHeight = -0.4f;
        }
        if (m_Transform.position.y < lowestHeight) 
		{
            GameObject.Instantiate(m_ExplosionEffects, m_Transform.position, Quaternion.identity);

            DestroyMe();
        }
    }
}
