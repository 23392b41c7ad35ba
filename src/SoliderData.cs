/*
 * In Start, spawns a mesh, plus an optional weapon, at this object's position and rotation once
 * unlock level reaches m_KeyLevel or GameData is uninitialized.
 */
using UnityEngine;

public class SoliderData : MonoBehaviour
{
    public GameObject m_mesh;
    public GameObject m_Weapon;
    public int m_KeyLevel;
    internal bool m_unlock = false;
    public ActorInfoWindow.ActorID m_actorID;
    public bool m_PlayAnimation = true;

    void Start()
    {
        // Without initialized game data, every entry unlocks, so the scene still spawns its
        // models.
        if(GameData.GetUnlockLevel() >= m_KeyLevel ||GameData.IsInitialized == false)
        {
            m_unlock = true;
        }
        if (m_unlock)
        {
            GameObject gb = (GameObject)GameObject.Instantiate(m_mesh, transform.position, transform.rotation);
            if (m_PlayAnimation)
            {
                gb.animation.Play("idle1");
            }

            if (m_Weapon != null)
            {
                // The weapon gets the same pose and the same "idle1" clip.
                GameObject gw = (GameObject)GameObject.Instantiate(m_Weapon, transform.position, transform.rotation);

                if (m_PlayAnimation)
                {
                    gw.animation.Play("idle1");
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        // The icon marks this spawn point in the editor.
        string tex = "GridNode.tif";
        Gizmos.DrawIcon(transform.position, tex);
    }
}
