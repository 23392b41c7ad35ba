/*
 * A stationary guard with two attack modes chosen by m_fly. On the ground it uses the base attack,
 * and with the wolf skill bought it periodically doubles m_Power for a single strike. When flying,
 * it rises to height 1 and throws m_ThrowObject[0] from a hand joint at its target.
 * IniUpgradeLevel fixes the level cap at 1 and adds m_SkillPower once if either the fly skill or
 * the wolf skill is owned.
 */
using UnityEngine;

public class GuardWolf : ActionBase
{
    public GameObject[] m_ThrowObject;
    private float m_flyHeight = 0f;
    public float m_SkillPower;
    public Transform m_Hand;

    public float m_SkillPossility = 0.5f;

    // Use this for initialization
    void Start()
    {
        m_Ai = AITypeID.BasicGuard;
        Initialize();

        if (m_fly)
        {
            // The hand joint is looked up only for flying wolves, and only the flying throw uses
            // it.
            m_Hand = m_Mesh.FindChild("joint15/joint16/joint17");
        }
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
    protected override void DoAttack()
    {
        // m_Power is saved here and restored at the end, so the doubled value lasts for one attack
        // only.
        float power = m_Power;

        if (m_AttckSound != null && GameData.EnableSound)
            m_audio.PlayOneShot(m_AttckSound);

        if (m_fly == false &&
            (GameData.IsPurchaseShopItem(GameData.ShopItemID.WolfSkill) ||
             PlayerController.Inst.DEBUG_LV2 && GameData.IsInitialized == false))
        {
            m_weakCounter ++;
            // Example: with m_SkillPossility 0.5 the threshold is 10 × 0.51 = 5.1, so the sixth
            // counted attack deals double power.
            if (m_weakCounter > (10f * (1f - m_SkillPossility + 0.01f)))
            {
                m_Power *= 2f;
                m_weakCounter = 0;
            }
        }
        if (m_fly == false)
        {
            base.DoAttack();
        }
        else if (m_fly && this.m_AttackTarget != null)
        {
            GameObject tmp = (GameObject)Instantiate(m_ThrowObject[0], m_Hand.position, m_Transform.rotation);
            ThrowObject eo = tmp.GetComponent<ThrowObject>();
            eo.Initialize(m_AttackTarget, m_AttackTarget.m_Transform.position, this, m_PlayerGroupID);
        }
        m_Power = power;
    }

    protected override void IniUpgradeLevel()
    {
        m_LvMax = 1;

        // The else-if means owning both skills still adds m_SkillPower only once.
        if (GameData.IsPurchaseShopItem(GameData.ShopItemID.FlySkill) ||
               PlayerController.Inst.DEBUG_LV2 && GameData.IsInitialized == false)
        {
            m_Power += m_SkillPower;
        }
        else if (GameData.IsPurchaseShopItem(GameData.ShopItemID.WolfSkill) ||
               PlayerController.Inst.DEBUG_LV2 && GameData.IsInitialized == false)
        {
            m_Power += m_SkillPower;
        }
    }
    protected override void UpdateMesh()
    {

        if (m_fly == false)
        {
            base.UpdateMesh();
            return;
        }

        // The wolf rises at 3 units per second, clamped at 1, so it reaches full height from 0 in
        // about 0.33 s.
        if (m_flyHeight < 1.0f)
        {
            m_flyHeight += Time.deltaTime * 3f;
        }
        if (m_flyHeight > 1.0f)
            m_flyHeight = 1.0f;

        Vector3 pos = m_Transform.position;
        pos.y = m_flyHeight;

        m_Transform.position = pos;

        if (m_Mesh != null)
        {
            m_Mesh.position = pos;
            m_Mesh.eulerAngles = m_Transform.eulerAngles;
        }
    }

}
