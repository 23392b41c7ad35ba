/*
 * An object that fills in water. On Start it initializes itself if nothing else did, turns a
 * CanNotStandWater cell under it into CanNotStand, clears that cell's item flag and turns off
 * attacking. Each frame its mesh sinks at 10 units per second until it rests at m_Deep.
 */
using UnityEngine;

public class ManMadeLand : AttackObject
{
    public Transform MeshPrefab;
    public float m_Deep = -0.8f;

    void Start()
    {
        if (m_Sound != null && GameManager.Inst != null && GameManager.IsState(GameManager.MAIN.Instance) && GameData.EnableSound)
            audio.PlayOneShot(m_Sound);

        if (m_isIni == false)
        {
            m_Transform = transform;
            Initialize(m_Transform.position, null, ActionBase.PlayerGroupID.Green);
        }
        Transform t = this.transform;
        int ix = (int)t.position.x;
        int iz = (int)t.position.z;

        GWUtility.MapData mp = GWUtility.Instance.GetData(ix, iz);
        if (mp != null && mp.fieldtype == GWUtility.MapData.FieldTypeID.CanNotStandWater)
        {
            mp.fieldtype = GWUtility.MapData.FieldTypeID.CanNotStand;
            mp.m_hasItem = false;
        }

        for (int z = iz - 1; z < iz + 1; z++)
        {
            for (int x = ix - 1; x < ix + 1; x++)
            {
                if (x == ix && z == iz) continue;
            }
        }

        m_CanAttack = false;
    }

    // Update is called once per frame
    void Update()
    {

        // Example: starting at y 0 with the default -0.8, the mesh reaches m_Deep in 0.08 s. The
        // clamp stops it from overshooting.
        if (m_Mesh.position.y > m_Deep)
        {
            Vector3 pos = m_Mesh.position;
            pos.y -= 10f * Time.deltaTime;
            if (pos.y < m_Deep)
                pos.y = m_Deep;

            m_Mesh.position = pos;
        }
    }
}
