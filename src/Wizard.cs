/*
 * A support guard that strengthens allies instead of dealing damage. Each DoAttack adds its
 * m_Affects to every "Guards"-tagged actor of its own group in the eight cells around it, and
 * DestroyMe removes that affect from the same ring of cells. It carries a weapon model that
 * mirrors its animations, plus a music effect spawned at height 1.3 that DestroyMesh removes.
 * Buying the level-2 weapon selects the second prefab and raises its power and attack-speed
 * affects. FindWay and FindTarget both return true.
 */
using UnityEngine;

public class Wizard : ActionBase
{

    public Transform[] m_WeaponPrefabs;
    protected Transform m_CurrentWeapon;
    protected Animation m_WeaponAnimation;

    public Transform m_MusicFXPrefab;
    protected Transform m_MusicFx;

    protected GameData.ShopItemID m_WeaponLv2 = GameData.ShopItemID.WizardWeaponV2;

    public float m_W2AttackPower = 0.03f;
    public float m_W2AttackSpeed = 0.01f;

    // Use this for initialization
    void Start()
    {
        m_Ai = AITypeID.BasicGuard;
        Initialize();

        Vector3 pos = m_Transform.position;
        pos.y = 1.3f;


        m_MusicFx = (Transform)Instantiate(m_MusicFXPrefab, pos, Quaternion.identity);

    }

    // Update is called once per frame
    void Update()
    {
        UpdateAction();
    }
    protected override void CreateMesh()
    {
        base.CreateMesh();

        if (m_WeaponPrefabs.Length > 0 && m_CurrentWeapon == null)
        {
            int id = 0;

            // Because && binds tighter than ||, the debug flag counts only while GameData is
            // uninitialized. The bonus sits inside the create-once branch, so it is added once per
            // weapon creation.
            if (GameData.IsPurchaseShopItem(m_WeaponLv2) ||
                PlayerController.Inst.DEBUG_LV2 && GameData.IsInitialized == false)
            {
                id = 1;

                m_Affects.m_power += m_W2AttackPower;
                m_Affects.m_attackSpeed += m_W2AttackSpeed;
            }

            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[id], m_Transform.position, m_Transform.rotation);
            m_WeaponAnimation = m_CurrentWeapon.animation;

            m_WeaponAnimation.Play(m_aniName);
            m_WeaponAnimation[m_aniName].time = m_Animator[m_aniName].time;
        }
    }

    protected override void DestroyMesh()
    {
        base.DestroyMesh();

        if (m_MusicFx != null)
        {
            GameObject.Destroy(m_MusicFx.gameObject);
        }
    }

    protected override bool FindWay()
    {
        return true;
    }
    protected override bool FindTarget()
    {
        return true;
    }

    protected override void StartAnimation()
    {
        // Above level 1, the start animation is skipped for both the body and the weapon.
        if (m_Lv > 1)
            return;

        base.StartAnimation();

        m_WeaponAnimation.Play("idle1");
    }

    protected override void PlayIdle()
    {
        base.PlayIdle();

        m_WeaponAnimation.CrossFade("idle1");
    }
    protected override void PlayAttack()
    {
        base.PlayAttack();

        m_WeaponAnimation.CrossFade("attack");

    }

    public override void DestroyMe()
    {
        base.DestroyMe();

        int baseX = (int)m_Transform.position.x;
        int baseZ = (int)m_Transform.position.z;

        // x and z each run from base-1 to base+1, a 3×3 block, and the centre is skipped, leaving
        // eight neighbours. Example: at cell (4,7) the loop checks x 3 to 5 and z 6 to 8, except
        // (4,7).
        for (int z = baseZ - 1; z < baseZ + 2; z++)
        {
            for (int x = baseX - 1; x < baseX + 2; x++)
            {
                if (x == baseX && z == baseZ) continue;

                GWUtility.MapData mp = GWUtility.Instance.GetData(x, z);
                // Empty cells, cells without an actor and actors not tagged "Guards" are skipped;
                // actors of another group are skipped next.
                if (mp == null || mp.actor == null || mp.actor.tag != "Guards")
                    continue;

                ActionBase enemy = (ActionBase)mp.actor;
                if (enemy.m_PlayerGroupID != m_PlayerGroupID)
                    continue;             

                enemy.RemovedWizardAffect(this.m_Affects);
            }
        }
        if (m_CurrentWeapon != null)
        {
            GameObject.Destroy(m_CurrentWeapon.gameObject);
        }
    }

    protected override void DoAttack()
    {
        int baseX = (int)m_Transform.position.x;
        int baseZ = (int)m_Transform.position.z;

        // This uses the same eight-cell ring as DestroyMe, so removal there reaches the cells
        // buffed here from the same position.
        for (int z = baseZ - 1; z < baseZ + 2; z++)
        {
            for (int x = baseX - 1; x < baseX + 2; x++)
            {
                if (x == baseX && z == baseZ) continue;

                GWUtility.MapData mp = GWUtility.Instance.GetData(x, z);
                if (mp == null || mp.actor == null || mp.actor.tag != "Guards")
                    continue;

                ActionBase enemy = (ActionBase)mp.actor;
                if (enemy.m_PlayerGroupID != m_PlayerGroupID)
                    continue;

                enemy.AddWizardAffect(this.m_Affects); ;
            }
        }
    }
}
