/*
 * A stationary ranged guard. It attacks by spawning m_ThrowObject at its head joint, or 2 units
 * above its base if the joint is missing, and launching it as a ThrowObject at the current target.
 * When the water skill is bought, a counter tallies attacks and marks one throw in every few to
 * cause poison, resetting each time it does. Its upgrade cap is fixed at 1.
 */
using UnityEngine;

public class GuardWater : ActionBase
{
    public GameObject m_ThrowObject;
    protected Transform m_head;


    private float m_flyHeight = 0f;
    protected Vector3 m_TartPos;


    public float m_SkillPossility = 0.5f;

    void Start()
    {
        m_Ai = AITypeID.BasicGuard;
        Initialize();

        m_head = m_Mesh.FindChild("joint1/joint2/joint3/joint4/joint5");

    }

    // Update is called once per frame
    void Update()
    {
        UpdateAction();
    }
    protected override bool FindWay()
    {
        return false;
    }

    protected override void IniUpgradeLevel()
    {
        m_LvMax = 1;
    }

    protected override void DoAttack()
    {
        Vector3 spos;

        if (m_head != null)
        {
            spos = m_head.position;
        }
        else
        {
            spos = m_Transform.position;
            spos.y += 2f;
        }


        if (m_AttckSound != null && GameData.EnableSound)
            m_audio.PlayOneShot(m_AttckSound);

        GameObject tmp = (GameObject)Instantiate(m_ThrowObject, spos, m_Transform.rotation);
        ThrowObject eo = tmp.GetComponent<ThrowObject>();

        bool flag = false;
        if ((GameData.IsPurchaseShopItem(GameData.ShopItemID.WaterSkill) ||
          PlayerController.Inst.DEBUG_LV2 && GameData.IsInitialized == false)) 
        {
            m_weakCounter ++;
            // Example: m_SkillPossility 0.5 gives a threshold of 10 × 0.51 = 5.1, so the sixth
            // counted attack poisons. A value of 1.0 gives 0.1, so every attack poisons.
            if (m_weakCounter > (10f * (1f - m_SkillPossility + 0.01f)))
            { 
                flag = true;
                m_weakCounter = 0;
            }
        }
        // The target's position is read here, so m_AttackTarget must be set when DoAttack runs.
        m_TartPos = m_AttackTarget.m_Transform.position;
        eo.Initialize(m_AttackTarget,m_TartPos, this, m_PlayerGroupID);
        eo.m_CausePoision = flag;

        float damage = this.GetAttackValue(m_AttackTarget.m_DefenseType);        
    }


    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Guard.tif");
    }

}
