/*
 * Melee guard that strikes its current target, may weaken it on a fixed cadence, and deals extra
 * hits at cells next to the target. Like BasicGuard, it carries a separate weapon object that
 * follows its body, is chosen by level and purchased shop items, and mirrors the body's
 * animations. FindOnNULL and FindOnAir pick a target in the cells around the guard and store the
 * strike's shape and centre in m_dir and m_AttackHeartPos. AttackOnNull, AttackOnAir and
 * AttackOnWater read those two fields, so a find must come before its attack.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Guard/GuardMeleeArea")]
public class GuardBeastMaster : ActionBase {
    /// <summary>
    /// Shape of a strike, set by the find methods: a line along x, a line along z, or an area used
    /// for a diagonal neighbour.
    /// </summary>
    private enum DIRID {
        X_ROW = 0,
        Z_ROW,
        XY_ROW,
    };

    [System.Serializable]
    public class RidePower {
        public float attackPower = 1;
        public float attackSpeed = 0.3f;
    };

    private GuardBeastMaster.DIRID m_dir;
    /// <summary>
    /// Centre of the next strike in world x and z, with y at zero.
    /// </summary>
    private Vector3 m_AttackHeartPos;

    public RidePower m_WolfPower;
    public RidePower m_AirPower;
    public RidePower m_WaterPower;
    public GameObject m_BubbleObj;

    public Transform[] m_WeaponPrefabs;
    protected Transform m_CurrentWeapon;
    protected Animation m_WeaponAnimation;

    public GameData.ShopItemID m_WeaponLv2 = GameData.ShopItemID.BeastMasterWeaponV2;
    public GameData.ShopItemID m_WeaponLv3 = GameData.ShopItemID.BeastMasterWeaponV3;

    public float m_WeaponV2Power = 2;
    public float m_WeaponV3Power = 3;

    public float m_WeaponV2WeakPower = 1;
    public float m_WeaponV3WeakPower = 1;

    public float m_WeaponV2WeakTime = 1;
    public float m_WeaponV3WeakTime = 1;

    /// <summary>
    /// Added to the base weakening time and power whenever DoAttack weakens a target; UpgradLevel
    /// sets them.
    /// </summary>
    protected float m_WWeakPower;
    protected float m_WWeakTime;

    private void Start() {
        m_Ai = AITypeID.BasicGuard;
        Initialize();
    }

    protected override void CreateMesh() {
        base.CreateMesh();
        if (m_WeaponPrefabs.Length > 0 && m_CurrentWeapon == null) {
            int wid = 0;
            // Always starts with the first weapon prefab and, unlike BasicGuard, does not copy the
            // body's clip time.
            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[wid], m_Transform.position, m_Transform.rotation);
            m_WeaponAnimation = m_CurrentWeapon.animation;
            m_WeaponAnimation.Play(m_aniName);
        }
    }

    protected override void UpdateMesh() {
        base.UpdateMesh();
        // Needs a weapon to exist; the weapon takes the unit's position and facing without the
        // mesh offset.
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
        // wid starts at -1 on every call. A call that qualifies for no upgrade builds the base
        // weapon only when none exists and otherwise keeps the current weapon and values. For
        // example, level 2 without the item changes nothing.
        int wid = -1;
        if (m_Lv >= 2) {
            if (GameData.IsPurchaseShopItem(m_WeaponLv2) || (PlayerController.Inst.DEBUG_LV2 && !GameData.IsInitialized)) {
                wid = 1;
                m_WPower = m_WeaponV2Power;
                m_WWeakPower = m_WeaponV2WeakPower;
                m_WWeakTime = m_WeaponV2WeakTime;
            }
        }
        // Level 3 is checked last, so when both items qualify, the V3 power and weakening values
        // win.
        if (m_Lv >= 3) {
            if (GameData.IsPurchaseShopItem(m_WeaponLv3) || (PlayerController.Inst.DEBUG_LV3 && !GameData.IsInitialized)) {
                wid = 2;
                m_WPower = m_WeaponV3Power;
                m_WWeakPower = m_WeaponV3WeakPower;
                m_WWeakTime = m_WeaponV3WeakTime;
            }
        }
        if (wid > 0 || m_CurrentWeapon == null) {
            if (m_CurrentWeapon != null) {
                Destroy(m_CurrentWeapon.gameObject);
            }
            if (wid < 0) {
                wid = 0;
            }

            m_CurrentWeapon = (Transform)Instantiate(m_WeaponPrefabs[wid], m_Transform.position, m_Transform.rotation);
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
        base.StartAnimation();
        m_WeaponAnimation.Play("idle1");
    }

    protected override void PlayIdle() {
        base.PlayIdle();
        if (m_sleepEffects.m_IsSleep) {
            m_WeaponAnimation.CrossFade("sleep");
        } else {
            m_WeaponAnimation.CrossFade("idle1");
        }
    }

    protected override void PlayAttack() {
        base.PlayAttack();
        if (m_WeaponAnimation.IsPlaying("attack")) {
            m_WeaponAnimation.Stop();
        }
        m_WeaponAnimation.CrossFade("attack");
    }

    private void Update() {
        UpdateAction();
    }

    /// <summary>
    /// Empty override: a ride type change has no effect on this guard.
    /// </summary>
    public override void SetRideType(int val) {
    }

    protected override bool FindWay() {
        return false;
    }

    protected override bool FindTarget() {
        // A sleeping guard finds no target.
        if (m_sleepEffects.m_IsSleep) {
            return false;
        }
        bool ret = false;

        ret = base.FindTarget();

        return ret;
    }

    /// <summary>
    /// Scans the eight cells around the guard on map level 0 and keeps the highest CanAttackTarget
    /// score. A best of zero can be replaced by any later hit, and it returns true only if the best
    /// score is above zero. The target read below is m_AttackTarget as CanAttackTarget leaves it.
    /// Example with the guard at cell (5,5): a target at (6,6) gives XY_ROW centred at (6.5, 6.5);
    /// at (6,5) it gives Z_ROW at (6, 5.5); at (5,6) it gives X_ROW at (5.5, 6).
    /// </summary>
    protected bool FindOnNULL() {
        ActionBase actionTarget = null;
        m_AttackTarget = null;
        int x = (int)(m_Transform.position.x);
        int y = (int)(m_Transform.position.z);
        float point = 0;
        float max = 0;
        float max1 = 0;
        for (int level = 0; level < 1; ++level) {
            for (int i = x - 1; i < x + 2; ++i) {
                for (int j = y - 1; j < y + 2; ++j) {
                    if (i == x && j == y) {
                        continue;
                    }
                    point = CanAttackTarget(i, j, level, ref max);
                    if (point >= 0) {
                        if (max1 < point || max1 == 0) {
                            max1 = point;
                            if (i != x && j != y) {
                                m_dir = DIRID.XY_ROW;
                                m_AttackHeartPos = new Vector3((int)(m_AttackTarget.m_Transform.position.x) + 0.5f, 0, (int)(m_AttackTarget.m_Transform.position.z) + 0.5f);
                            } else {
                                if (Mathf.Abs((int)(m_Transform.position.x) - (int)(m_AttackTarget.m_Transform.position.x)) == 1) {
                                    m_dir = DIRID.Z_ROW;
                                    m_AttackHeartPos = new Vector3((int)(m_AttackTarget.m_Transform.position.x), 0, y + 0.5f);
                                } else {
                                    m_dir = DIRID.X_ROW;
                                    m_AttackHeartPos = new Vector3(x + 0.5f, 0, (int)(m_AttackTarget.m_Transform.position.z));
                                }
                            }
                        }
                    }
                }
            }
        }

        if (max1 > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Scans cells up to 3 away on the guard's own row and column, 12 cells on each of levels 0 and
    /// 1, and keeps the best score the same way as FindOnNULL. The strike line follows the axis
    /// toward the target. With the guard at (5,5), a target at (5,8) gives Z_ROW centred at (5.5,
    /// 8.5), and one at (3,5) gives X_ROW at (3.5, 5.5).
    /// </summary>
    protected bool FindOnAir() {
        ActionBase actionTarget = null;
        m_AttackTarget = null;
        int x = (int)(m_Transform.position.x);
        int y = (int)(m_Transform.position.z);
        float point = 0;
        float max = 0;
        float max1 = 0;
        for (int level = 0; level < 2; ++level) {
            for (int i = x - 3; i < x + 4; ++i) {
                for (int j = y - 3; j < y + 4; ++j) {
                    if (i == x && j == y) {
                        continue;
                    }
                    if (i != x && j != y) {
                        continue;
                    }
                    point = CanAttackTarget(i, j, level, ref max);
                    if (point >= 0) {
                        if (max1 < point || max1 == 0) {
                            max1 = point;
                            if (i == x) {
                                m_dir = DIRID.Z_ROW;
                                m_AttackHeartPos = new Vector3(x + 0.5f, 0, (int)(m_AttackTarget.m_Transform.position.z) + 0.5f);
                            } else {
                                m_dir = DIRID.X_ROW;
                                m_AttackHeartPos = new Vector3((int)(m_AttackTarget.m_Transform.position.x) + 0.5f, 0, y + 0.5f);
                            }
                        }
                    }
                }
            }
        }

        if (max1 > 0)
            return true;

        return false;
    }

    protected override void DoAttack() {
        if (m_AttckSound != null && GameData.EnableSound) {
            m_audio.PlayOneShot(m_AttckSound);
        }

        // Only a living target takes damage or weakening.
        if (m_AttackTarget != null && m_AttackTarget.m_Life > 0) {
            ++m_weakCounter;
            // Weakens on every n-th attack, where the counter must exceed (int)((1 - probability +
            // 0.01) * 10). A probability of 0.3 gives 7.1, truncated to 7, so every 8th attack
            // weakens; a probability of 1 gives 0, so every attack weakens.
            if (m_weakCounter > (int)((1.0f - m_weakProbability + 0.01f) * 10)) {
                m_weakCounter = 0;
                m_CanWeak = true;
            } else {
                m_CanWeak = false;
            }
            if (m_CanWeak) {
                // These weakening values add the weapon's bonus to the base ones.
                m_AttackTarget.SetWeak(m_weakTimeLength + m_WWeakTime, m_WeakPower + m_WWeakPower);
            }
            float value = GetAttackValue(m_AttackTarget.m_DefenseType);
            m_AttackTarget.SetDamage(this, value);

            int x = (int)(m_Transform.position.x);
            int y = (int)(m_Transform.position.z);

            //近いユニットを判定
            int xx = (int)(m_AttackTarget.m_Transform.position.x);
            int yy = (int)(m_AttackTarget.m_Transform.position.z);
            // Checks the eight neighbours of the target, skipping the target's cell, the guard's
            // cell, and any cell on neither the guard's row nor its column. With the guard at
            // (5,5) and the target at (6,5), that leaves (5,4), (5,6) and (7,5). Each cell
            // CanAttackTarget accepts deals another hit to m_AttackTarget as that call leaves it.
            for (int a = xx - 1; a < xx + 2; ++a) {
                for (int b = yy - 1; b < yy + 2; ++b) {
                    if (a == xx && b == yy) {
                        continue;
                    }
                    if (a == x && b == y) {
                        continue;
                    }
                    if (a != x && b != y) {
                        continue;
                    }
                    float max = 0;
                    float point = CanAttackTarget(a, b, 0, ref max);
                    if (point >= 0) {
                        float value2 = GetAttackValue(m_AttackTarget.m_DefenseType);
                        m_AttackTarget.SetDamage(this, value2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the shape stored by FindOnNULL on map level 0. Weakening here uses only the base
    /// values, gated by m_CanWeak from the last DoAttack.
    /// </summary>
    protected void AttackOnNull() {
        float max = 0;
        for (int level = 0; level < 1; ++level) {
            if (m_dir == DIRID.XY_ROW) {
                int x = (int)(m_Transform.position.x);
                int y = (int)(m_Transform.position.z);
                // Takes a 5 by 5 box around the centre but keeps only cells within one step of the
                // guard. With the guard at (5,5) and the centre at (6.5, 6.5), that is the guard's
                // whole 3 by 3 block, its own cell included.
                for (int i = (int)(m_AttackHeartPos.x) - 2; i < (int)(m_AttackHeartPos.x) + 3; ++i) {
                    for (int j = (int)(m_AttackHeartPos.z) - 2; j < (int)(m_AttackHeartPos.z) + 3; ++j) {
                        max = 0;
                        //自分の周辺
                        if (Mathf.Abs(i - x) > 1 || Mathf.Abs(j - y) > 1) {
                            continue;
                        }
                        float point = CanAttackTarget(i, j, level, ref max);
                        if (point >= 0) {
                            float value2 = GetAttackValue(m_AttackTarget.m_DefenseType);
                            if (m_CanWeak) {
                                m_AttackTarget.SetWeak(m_weakTimeLength, m_WeakPower);
                            }
                            m_AttackTarget.SetDamage(this, value2);
                        }
                    }
                }
            } else if (m_dir == DIRID.X_ROW) {
                // Five cells along x at the centre's row. A centre of (5.5, 6) hits x from 3 to 7
                // at z 6.
                for (int i = (int)(m_AttackHeartPos.x) - 2; i < (int)(m_AttackHeartPos.x) + 3; ++i) {
                    max = 0;
                    float point = CanAttackTarget(i, (int)(m_AttackHeartPos.z), level, ref max);
                    if (point >= 0) {
                        float value2 = GetAttackValue(m_AttackTarget.m_DefenseType);
                        if (m_CanWeak) {
                            m_AttackTarget.SetWeak(m_weakTimeLength, m_WeakPower);
                        }
                        m_AttackTarget.SetDamage(this, value2);
                    }
                }
            } else {
                // Five cells along z at the centre's column. A centre of (6, 5.5) hits z from 3 to
                // 7 at x 6.
                for (int j = (int)(m_AttackHeartPos.z) - 2; j < (int)(m_AttackHeartPos.z) + 3; ++j) {
                    max = 0;
                    float point = CanAttackTarget((int)(m_AttackHeartPos.x), j, level, ref max);
                    if (point >= 0) {
                        float value2 = GetAttackValue(m_AttackTarget.m_DefenseType);
                        if (m_CanWeak) {
                            m_AttackTarget.SetWeak(m_weakTimeLength, m_WeakPower);
                        }
                        m_AttackTarget.SetDamage(this, value2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// On levels 0 and 1, hits the three cells leading away from the guard along its own row or
    /// column, on the side where the centre lies. With the guard at x 5 and the centre at x 8.5, x
    /// 6, 7 and 8 are hit. No weakening is applied.
    /// </summary>
    protected void AttackOnAir() {
        float max = 0;
        for (int level = 0; level < 2; ++level) {
            if (m_dir == DIRID.X_ROW) {
                int sign = 1;
                if (m_AttackHeartPos.x < m_Transform.position.x) {
                    sign = -1;
                }
                int index = (int)(m_Transform.position.x) + sign;
                while(index != (int)(m_Transform.position.x) + 4 * sign) {
                    max = 0;
                    float point = CanAttackTarget(index, (int)(m_Transform.position.z), level, ref max);
                    if (point >= 0) {
                        float value2 = GetAttackValue(m_AttackTarget.m_DefenseType);
                        m_AttackTarget.SetDamage(this, value2);
                    }
                    index += sign;
                }
            } else {
                int sign = 1;
                if (m_AttackHeartPos.z < m_Transform.position.z) {
                    sign = -1;
                }
                int index = (int)(m_Transform.position.z) + sign;
                while(index != (int)(m_Transform.position.z) + 4 * sign) {
                    max = 0;
                    float point = CanAttackTarget((int)(m_Transform.position.x), index, level, ref max);
                    if (point >= 0) {
                        float value2 = GetAttackValue(m_AttackTarget.m_DefenseType);
                        m_AttackTarget.SetDamage(this, value2);
                    }
                    index += sign;
                }
            }
        }
    }

    /// <summary>
    /// Launches a bubble from half a unit above the guard, aimed at the stored strike centre and
    /// not at the target's current position.
    /// </summary>
    protected void AttackOnWater() {
        Vector3 pos = m_Transform.position;
        pos.y += 0.5f;

        GameObject arrow = (GameObject)GameObject.Instantiate(m_BubbleObj, pos, m_Transform.rotation);
        ThrowObject throwObj = arrow.GetComponent<ThrowObject>();
        throwObj.Initialize(m_AttackTarget, m_AttackHeartPos, this, m_PlayerGroupID);

        float value = GetAttackValue(m_AttackTarget.m_DefenseType);
    }
}
