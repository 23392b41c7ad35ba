/*
 * Tower that has no targeting of its own. It fires one projectile at an actor each time SetAttack
 * is called, usually by the home building when it is hit.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Guard/BuildingTower")]
public class BuildingTower : ActorBase {
    public GameObject m_ThrowObject;
    protected ActionBase m_AttackTarget;
    protected Vector3 m_TartPos;
    public AudioClip m_Shoot;
    protected AudioSource m_audio;

    private void Start() {
        m_Transform = transform;
        if (audio != null) {
            m_audio = audio;
        }
    }

    private void OnDisable() {
    }

    public void SetAttack(ActionBase target) {
        // Null or dead targets are ignored, so they produce neither sound nor projectile.
        if (target == null || target.m_Life <= 0) {
            return;
        }
        if (m_Shoot != null && GameData.EnableSound) {
            m_audio.PlayOneShot(m_Shoot);
        }

        m_AttackTarget = target;
        // The target's position is taken at firing time.
        m_TartPos = m_AttackTarget.m_Transform.position;
        GameObject ball = (GameObject)GameObject.Instantiate(m_ThrowObject, m_Transform.position, m_Transform.rotation);
        ThrowObject throwObj = ball.GetComponent<ThrowObject>();
        // The projectile gets no owner actor and is tagged with the player's group ID.
        throwObj.Initialize(m_AttackTarget, m_TartPos, null, PlayerController.Inst.m_MyGroupID);
    }

    private void OnDrawGizmos() {
        Gizmos.DrawIcon(this.transform.position, "Tower.tif");
    }
}
