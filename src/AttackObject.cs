/*
 * A damaging object placed on the map grid. Initialize places it at a target position, registers
 * it with ActorManager and flags its map cell as holding an item. Each update counts m_LifeTime
 * down and destroys the object when it runs out. A trigger contact with an Enemy- or Guard-tagged
 * actor of another group deals m_Power through SetTargetDamage. DestroyMe clears the cell flag
 * before the base teardown, and OnDisable removes the object from ActorManager. Subclasses
 * override Initialize, UpdateAction, IsAttackPossible and SetTargetDamage to change placement,
 * motion and effect.
 */
using UnityEngine;

public class AttackObject : EntityBase
{
    public GameData.ItemMapID TYPEID = GameData.ItemMapID.NULL;

    protected ActionBase m_Owner;

    public float m_MoveSpeed = 2f;

    public float m_LifeTime = 3f;

    protected Vector3 m_TargetPos;


    public bool m_AttackOnce = true;

    public float m_Power = 1f;

    protected ActionBase.PlayerGroupID m_PlayerGroupID;

    protected bool m_CanAttack = true;

    protected bool m_isIni = false;

    public AudioClip m_Sound;

    public float m_costChange = 1.2f;

    // Use this for initialization
    void Start()
    {
        // Objects spawned from code call Initialize before Start runs, so m_isIni skips this
        // default setup. A scene-placed object initializes at its own position with no owner, in
        // the Green group.
        if (m_isIni == false)
        {
            m_Transform = transform;
            Initialize(m_Transform.position, null, ActionBase.PlayerGroupID.Green);
        }

    }
    void OnDisable()
    {
        ActorManager.Inst.RemoveItem(this);

    }
    public virtual void Initialize(Vector3 tarpos, ActionBase owner, ActionBase.PlayerGroupID group)
    {
        m_isIni = true;

        Serialized();
        CreateMesh();

        m_TargetPos = tarpos;
        m_Transform.position = m_TargetPos;
        m_Owner = owner;

        m_PlayerGroupID = group;

        ActorManager.Inst.AddItem(this);


        // The position is truncated to int, so x 3.7 maps to cell 3, and -0.5 truncates toward
        // zero to cell 0.
        int ix = (int)m_Transform.position.x;
        int iz = (int)m_Transform.position.z;

        GWUtility.MapData map = GWUtility.Instance.GetData(ix, iz);
        map.m_hasItem = true;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateAction();
        UpdateMesh();
    }

    protected virtual void UpdateAction()
    {
        // A negative lifetime never counts down, so the object never expires. A lifetime already
        // at 0 skips the decrement but is still destroyed below. Nothing happens outside the main
        // game state.
        if (m_LifeTime < 0f || !GameManager.IsState(GameManager.MAIN.Instance))
        {
            return;
        }

        if (m_LifeTime > 0f)
        {
            m_LifeTime -= Time.deltaTime;
        }

        // Example: a lifetime of 3 with a 0.02 s frame time lasts about 150 frames.
        if (m_LifeTime <= 0f)
        {
            DestroyMe();
            return;
        }
    }

    public override void DestroyMe()
    {

        int ix = (int)m_Transform.position.x;
        int iz = (int)m_Transform.position.z;


        GWUtility.MapData map = GWUtility.Instance.GetData(ix, iz);
        map.m_hasItem = false;

        base.DestroyMe();
    }


    /// <summary>
    /// When m_AttackOnce is set, the first valid hit destroys the object; otherwise it hits every
    /// qualifying collider that enters.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (m_CanAttack == false)
            return;

        if (col.tag.CompareTo("Enemy") != 0 && col.tag.CompareTo("Guard") != 0)
            return;

        ActionBase target = col.GetComponent<ActionBase>();
        if (target.m_PlayerGroupID != this.m_PlayerGroupID && IsAttackPossible(target.m_DefenseType))
        {
            SetTargetDamage(target);

            if (this.m_AttackOnce)
                DestroyMe();
        }
    }

    protected virtual bool IsAttackPossible(ActionBase.DefenseTypeID did)
    {
        return true;
    }

    protected virtual void SetTargetDamage(ActionBase target)
    {
        // The price change is written to the target before SetDamage runs on it.
        target.m_MyPriceChange = m_costChange;
        target.SetDamage(m_Owner, m_Power);
    }

}
