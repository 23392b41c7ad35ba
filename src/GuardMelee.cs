/*
 * A stationary melee guard whose weapon is a separate model. The weapon follows the guard's
 * transform and mirrors its animations. CreateMesh spawns the first weapon in step with the body's
 * current clip. UpgradLevel swaps in the level-2 or level-3 weapon and its power when the matching
 * shop item is bought, or when a debug level is set before GameData initializes. DestroyMe removes
 * the weapon together with the guard. FindWay returns false, so the guard does not path.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Guard/GuardMelee")]
public class GuardMelee : ActionBase
{
    public Transform[] m_WeaponPrefabs;
    protected Transform m_CurrentWeapon;
    protected Animation m_WeaponAnimation;
    public GameData.ShopItemID m_WeaponLv2;
    public GameData.ShopItemID m_WeaponLv3 = GameData.ShopItemID.MeleeWeaponV3;
    public float m_WeaponV1Power;
    public float m_WeaponV2Power = 2f;
    public float m_WeaponV3Power = 3f;


    void Start()
    {
        m_Ai = AITypeID.BasicGuard;
        Initialize();
    }
    protected override void CreateMesh()
    {
        base.CreateMesh();

        // The weapon is created only once. Its clip starts at the body's clip time so both
        // animations play in step.
        if(m_WeaponPrefabs.Length > 0  && m_CurrentWeapon == null)
        {
            int id = 0;
            
            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[id] , m_Transform.position, m_Transform.rotation);
            m_WeaponAnimation = m_CurrentWeapon.animation;

            m_WeaponAnimation.Play(m_aniName);
            m_WeaponAnimation[m_aniName].time = m_Animator[m_aniName].time;
        }
        
    }
    /// <summary>
    /// This copies the guard's position and rotation onto the weapon on every mesh update. It needs
    /// m_CurrentWeapon to exist already, created by CreateMesh or UpgradLevel.
    /// </summary>
    protected override void UpdateMesh()
    {
        base.UpdateMesh();

        m_CurrentWeapon.position = m_Transform.position;
        m_CurrentWeapon.eulerAngles = m_Transform.eulerAngles;
    }
    protected override void DestroyMesh()
    {
        base.DestroyMesh();
    }
    public override void DestroyMe()
    {
        base.DestroyMe();

        if (m_CurrentWeapon != null)
        {
            GameObject.Destroy(m_CurrentWeapon.gameObject);
        }
    }


    /// アップグレード
    public override void UpgradLevel(int i)
    {
        base.UpgradLevel(i);

        // A value of -1 means no upgrade weapon. Indices 1 and 2 select the level-2 and level-3
        // prefabs, and the level-3 check runs last, so it wins. Example: m_Lv 3 with only the
        // level-2 item bought leaves weapon_id at 1 and uses m_WeaponV2Power.
        int weapon_id = -1;
        if (m_Lv >= 2)
        {
            // Because && binds tighter than ||, the debug flag counts only while GameData is
            // uninitialized; a purchase qualifies on its own.
            if (GameData.IsPurchaseShopItem(m_WeaponLv2) ||
                PlayerController.Inst.DEBUG_LV2 && GameData.IsInitialized == false)
            {
                weapon_id = 1;
                m_WPower = m_WeaponV2Power;
            }
        }

        if (m_Lv >= 3)
        {
            if (GameData.IsPurchaseShopItem(m_WeaponLv3) ||
                PlayerController.Inst.DEBUG_LV3 && GameData.IsInitialized == false)
            {
                weapon_id = 2;
                m_WPower = m_WeaponV3Power;
            }            
        }

        // The weapon is rebuilt only on an upgrade or when none exists. If there is no upgrade, a
        // missing weapon falls back to prefab 0.
        if (weapon_id > 0 || m_CurrentWeapon == null)
        {
            if (m_CurrentWeapon != null)
            {
                GameObject.Destroy(m_CurrentWeapon.gameObject);
            }

            if (weapon_id < 0)
                weapon_id = 0;

            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[weapon_id], m_Transform.position, m_Transform.rotation);
            m_WeaponAnimation = m_CurrentWeapon.animation;
            m_WeaponAnimation.Play(m_aniName);
            m_WeaponAnimation[m_aniName].time = m_Animator[m_aniName].time;
        }

        if (m_WeaponAnimation != null && m_WeaponAnimation["attack"] != null)
        {
        }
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

        if (m_sleepEffects.m_IsSleep)
            m_WeaponAnimation.CrossFade("sleep", 2f);
        else
            m_WeaponAnimation.CrossFade("idle1");
    }
    protected override void PlayAttack()
    {
        base.PlayAttack();
        // Stopping a running attack clip first lets each attack play from the beginning.
        if (m_WeaponAnimation.IsPlaying("attack"))
        {
            m_WeaponAnimation.Stop();
        }
        m_WeaponAnimation.CrossFade("attack");
        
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
}
