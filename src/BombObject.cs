/*
 * A timed bomb. Initialize turns off contact damage. Each main-state frame counts the fuse down,
 * sinks the bomb to y -0.3 over water cells and fades its color from white toward red. When the
 * fuse reaches zero, the bomb spawns an explosion effect at height 0.5 and an ExplosionObject that
 * carries its group and power, then destroys itself. The damage therefore comes from the spawned
 * explosion.
 */
using UnityEngine;

public class BombObject : AttackObject
{
    public Transform m_ExplosionEffects;

    public Transform m_ExplosionObject;

    protected float m_maxlifetime;


    // Use this for initialization
    void Start()
    {
        // This records the starting fuse length, which the color fade divides by.
        m_maxlifetime = m_LifeTime;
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

        // While this is false, the bomb deals no trigger damage, and UpdateAction treats it as the
        // flag that the fuse is still burning.
        m_CanAttack = false;
        m_Transform.position = m_TargetPos;
        UpdateMesh();
    }


    protected override void UpdateAction()
    {
        if (!GameManager.IsState(GameManager.MAIN.Instance))
        {
            return;
        }

        if (m_CanAttack == false)
        {            
            GWUtility.MapData map = GWUtility.Instance.GetData(this.m_Transform.position.x ,
                this.m_Transform.position.z);

            if (map != null && map.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
            {
                if (m_Transform.position.y > -0.3f)
                {
                    m_Transform.Translate(new Vector3(0f, -m_MoveSpeed * Time.deltaTime, 0f));
                    if (m_Transform.position.y < -0.3f)
                        m_Transform.position = new Vector3(this.m_Transform.position.x, -0.3f, this.m_Transform.position.z);
                }
            }
 
            // Example: with a 3 s fuse and 1.5 s left, green and blue are both 0.5, so the color
            // moves from white to pure red at 0. Clamping at 0 keeps the ratio from going
            // negative.
            if (m_LifeTime > 0f)
            {
                m_LifeTime -= Time.deltaTime;
                if (m_LifeTime < 0f)
                    m_LifeTime = 0f;


                m_Mesh.renderer.material.color = new Color(1f, m_LifeTime / m_maxlifetime, m_LifeTime / m_maxlifetime);
            }

            if (m_LifeTime <= 0f)
            {
                // Once the bomb is armed, execution falls through to the explosion on this same
                // frame.
                m_CanAttack = true;                
            }
            else
                return;
        }

        Vector3 pos = m_Transform.position;
        pos.y = 0.5f;

        //爆発エフェクト
        Instantiate(m_ExplosionEffects, pos, Quaternion.identity);

        Transform expobj = GameObject.Instantiate(m_ExplosionObject, m_Transform.position, Quaternion.identity) as Transform;
        ExplosionObject exobjc = expobj.GetComponent<ExplosionObject>();
        // The explosion gets null as its owner, so the damage it applies has no owning actor.
        exobjc.Initialize(m_Transform.position, null, m_PlayerGroupID);
        exobjc.m_Power = this.m_Power;

        DestroyMe();
    }
}
