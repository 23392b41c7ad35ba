/*
 * A poison cloud that starts 3 units above its target and falls at m_MoveSpeed. It settles at
 * height 0, or -0.4 over water cells, instead of vanishing on landing, and expires through the
 * inherited lifetime countdown. Any Enemy- or Guard-tagged actor of another group that enters its
 * trigger is poisoned with m_poisionLength, m_poisionPhase and m_Power instead of taking direct
 * damage. The cloud is never destroyed by a hit, so it can poison several actors.
 */
using UnityEngine;

public class PoisionObject : AttackObject
{
    public float m_poisionLength = 6f;
    public float m_poisionPhase = 1.5f;

    // Use this for initialization
    void Start()
    {
        if (m_Sound != null && GameManager.Inst != null && GameManager.IsState(GameManager.MAIN.Instance) && GameData.EnableSound)
            audio.PlayOneShot(m_Sound);
    }

    public override void Initialize(Vector3 tarpos, ActionBase owner, ActionBase.PlayerGroupID group)
    {
        base.Initialize(tarpos, owner, group);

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

        float lowestHeight = 0f;
        GWUtility.MapData mp = GWUtility.Instance.GetData(m_Transform.position.x, m_Transform.position.z);
        if (mp != null)
        {
            if (mp.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
            {
                lowestHeight = -0.4f;
            }
            // The height is clamped only when the cell lookup returns data; where it returns null,
            // the cloud keeps falling.
            if (m_Transform.position.y < lowestHeight)
            {
                Vector3 newPos = m_Transform.position;
                newPos.y = lowestHeight;
                m_Transform.position = newPos;
            }
        }
    }
   
    void Update()
    {
        UpdateAction();
        UpdateMesh();
    }

    /// <summary>
    /// Unlike the base handler, this one ignores m_CanAttack and m_AttackOnce.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.tag.CompareTo("Enemy") != 0 && col.tag.CompareTo("Guard") != 0)
            return;

        ActionBase target = col.GetComponent<ActionBase>();
        if (target.m_PlayerGroupID != this.m_PlayerGroupID && IsAttackPossible(target.m_DefenseType))
        {
            target.SetPoision(m_poisionLength,m_poisionPhase,m_Power);
        }
    }
}
