/*
 * Stationary ranged guard that launches a projectile from its hand at targets found by the base
 * class. It also drives a separate weapon object next to its body mesh. The weapon is created
 * along with the mesh and set to the unit's position and facing on every mesh update. On level-up
 * it is replaced with the prefab picked by level and by purchased shop item, and the same index
 * picks the matching projectile. Weapon clips are played under the same names as the body's clips,
 * so the two stay in step.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Guard/BasicGuard")]
public class BasicGuard : ActionBase {
    public Transform[] m_WeaponPrefabs;
    protected Transform m_CurrentWeapon;
    protected Animation m_WeaponAnimation;

    public GameObject[] m_ThrowObject;
    public Transform m_Hand;
    /// <summary>
    /// Where the target stood when it was chosen; DoAttack passes this point to each projectile
    /// along with the target.
    /// </summary>
    protected Vector3 m_TartPos;

    public GameData.ShopItemID m_WeaponLv2 = GameData.ShopItemID.ArrowWeaponV2;
    public GameData.ShopItemID m_WeaponLv3 = GameData.ShopItemID.ArrowWeaponV3;

    public float m_WeaponV2Power = 2;
    public float m_WeaponV3Power = 3;

    public bool m_useObjectHand;

    public string m_WhichHand = "L";

    /// <summary>
    /// Index into both m_WeaponPrefabs and m_ThrowObject: 0 is the base tier, and 1 and 2 are the
    /// level 2 and level 3 upgrades. Both arrays need an entry at every index that is reached.
    /// </summary>
    private int m_Wid;

    private void Start() {
        m_Ai = AITypeID.BasicGuard;

        Initialize();

        if (!m_useObjectHand) {
            // Finds the hand bone by its path in the Bip01 rig, with m_WhichHand naming the side.
            // For example, "L" ends in "Bip01 L Forearm/Bip01 L Hand". If nothing is found,
            // DoAttack falls back to a point above the unit.
            m_Hand = m_Mesh.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 " + m_WhichHand + " Clavicle/Bip01 " + m_WhichHand + " UpperArm/Bip01 " + m_WhichHand + " Forearm" +
                "/Bip01 " + m_WhichHand + " Hand");
        }
    }

    private void Update() {
        // While paused, the current body and weapon clips are stopped, but UpdateAction below
        // still runs.
        if (GameManager.IsState(GameManager.PAUSE.Instance)) {
            if (m_Animator != null) {
                if (m_Animator.isPlaying) {
                    m_Animator.Stop(m_aniName);
                }
            }
            if (m_WeaponAnimation != null) {
                if (m_WeaponAnimation.isPlaying) {
                    m_WeaponAnimation.Stop(m_aniName);
                }
            }
        }

        UpdateAction();
    }

    protected override void CreateMesh() {
        base.CreateMesh();
        if (m_WeaponPrefabs.Length > 0 && m_CurrentWeapon == null) {
            m_Wid = 0;
            // The first weapon is created only once. Its clip time is copied from the body's clip
            // so both play in step, which needs m_Animator from base.CreateMesh.
            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[m_Wid], m_Transform.position, m_Transform.rotation);
            m_WeaponAnimation = m_CurrentWeapon.animation;
            m_WeaponAnimation.Play(m_aniName);
            m_WeaponAnimation[m_aniName].time = m_Animator[m_aniName].time;
        }
    }

    protected override void UpdateMesh() {
        base.UpdateMesh();
        // Needs a weapon to exist. The weapon copies the unit's position and facing but not the
        // m_OffsetZ shift that the base applies to the body mesh.
        m_CurrentWeapon.position = m_Transform.position;
        m_CurrentWeapon.eulerAngles = m_Transform.eulerAngles;
    }

    protected override void DestroyMesh() {
        base.DestroyMesh();
    }

    public override void DestroyMe() {
        base.DestroyMe();
        if (m_CurrentWeapon != null) {
            Destroy(m_CurrentWeapon.gameObject);
        }
    }

    public override void UpgradLevel(int i) {
        base.UpgradLevel(i);

        if (!m_useObjectHand) {
            // The hand is looked up again after the base upgrade, so m_Hand follows whatever
            // m_Mesh is now.
            m_Hand = m_Mesh.FindChild("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 " + m_WhichHand + " Clavicle/Bip01 " + m_WhichHand + " UpperArm/Bip01 " + m_WhichHand + " Forearm" +
                "/Bip01 " + m_WhichHand + " Hand");
        }

        // Level 3 is checked after level 2. A level 3 guard owning both items ends on index 2 with
        // V3 power, and one owning only the level 2 item keeps index 1. The debug flags count only
        // while GameData is not initialized.
        if (m_Lv >= 2) {
            if (GameData.IsPurchaseShopItem(m_WeaponLv2) || (PlayerController.Inst.DEBUG_LV2 && !GameData.IsInitialized)) {
                m_Wid = 1;
                m_WPower = m_WeaponV2Power;
            }
        }
        if (m_Lv >= 3) {
            if (GameData.IsPurchaseShopItem(m_WeaponLv3) || (PlayerController.Inst.DEBUG_LV3 && !GameData.IsInitialized)) {
                m_Wid = 2;
                m_WPower = m_WeaponV3Power;
            }
        }
        // A weapon is rebuilt when an upgrade index is set or when no weapon exists yet. m_Wid is
        // a field and is never reset, so after one upgrade every later call rebuilds the weapon.
        if (m_Wid > 0 || m_CurrentWeapon == null) {
            if (m_CurrentWeapon != null) {
                Destroy(m_CurrentWeapon.gameObject);
            }
            if (m_Wid < 0) {
                m_Wid = 0;
            }

            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[m_Wid], m_Transform.position, m_Transform.rotation);
            m_WeaponAnimation = m_CurrentWeapon.animation;
            m_WeaponAnimation.Play(m_aniName);
            m_WeaponAnimation[m_aniName].time = m_Animator[m_aniName].time;
        }

        if (m_WeaponAnimation != null) {
            if (m_WeaponAnimation["attack"] != null) {
            }
        }
    }

    protected override void StartAnimation() {
        // Above level 1, neither the body's nor the weapon's start animation is played.
        if (m_Lv > 1) {
            return;
        }
        base.StartAnimation();
        m_WeaponAnimation.Play("idle1");
    }

    protected override void PlayIdle() {
        base.PlayIdle();
        // The weapon follows the body's idle choice: the sleep clip while m_sleepEffects reports
        // sleep, otherwise idle1.
        if (m_sleepEffects.m_IsSleep) {
            m_WeaponAnimation.CrossFade("sleep");
        } else {
            m_WeaponAnimation.CrossFade("idle1");
        }
    }

    protected override void PlayAttack() {
        base.PlayAttack();
        // If an attack clip is already playing, all weapon clips are stopped before the crossfade
        // starts the attack again.
        if (m_WeaponAnimation.IsPlaying("attack")) {
            m_WeaponAnimation.Stop();
        }
        m_WeaponAnimation.CrossFade("attack");
    }

    protected override bool FindWay() {
        // The guard never moves, so it never searches for a path.
        return false;
    }

    protected override bool FindTarget() {
        bool ret = base.FindTarget();
        if (ret) {
            // Records the target's position at the moment it is found; the shot aims using this
            // stored point.
            m_TartPos = m_AttackTarget.m_Transform.position;
        }
        return ret;
    }

    protected override void DoAttack() {
        Vector3 pos;
        if (m_Hand != null) {
            pos = m_Hand.position;
        } else {
            pos = m_Transform.position;
            pos.y += 2f;
        }

        if (m_AttckSound != null && GameData.EnableSound) {
            m_audio.PlayOneShot(m_AttckSound);
        }

        // m_Wid picks the projectile that matches the current weapon tier.
        GameObject arrow = (GameObject)GameObject.Instantiate(m_ThrowObject[m_Wid], pos, m_Transform.rotation);
        ThrowObject throwObj = arrow.GetComponent<ThrowObject>();
        throwObj.Initialize(m_AttackTarget, m_TartPos, this, m_PlayerGroupID);

        float value = GetAttackValue(m_AttackTarget.m_DefenseType);
    }

    private void OnDrawGizmos() {
        Gizmos.DrawIcon(this.transform.position, "Guard.tif");
    }
}
