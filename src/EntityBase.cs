/*
 * Actor whose visible mesh is a separate object spawned from m_MeshPrefab and moved to follow the
 * actor's transform. Subclasses extend the create, update and destroy steps to manage extra
 * objects such as weapons.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/EntityBase")]
public class EntityBase : ActorBase {
    public Transform m_MeshPrefab;
    public float m_OffsetZ;
    protected Transform m_Mesh;
    protected Renderer m_MeshRenderer;
    protected Animation m_Animator;

    protected virtual void CreateMesh() {
        // The mesh is created at most once. Without a prefab, m_Mesh, m_MeshRenderer and
        // m_Animator all stay null.
        if (m_MeshPrefab != null && m_Mesh == null) {
            m_Mesh = (Transform)Instantiate(m_MeshPrefab, m_Transform.position, m_Transform.rotation);
            m_MeshRenderer = m_Mesh.GetComponentInChildren<Renderer>();
            m_Animator = m_Mesh.animation;
        }
    }

    protected virtual void UpdateMesh() {
        if (m_Mesh != null) {
            m_Mesh.position = m_Transform.position;
            // Turns the mesh to the unit's facing first, then applies m_OffsetZ along it.
            m_Mesh.eulerAngles = m_Transform.eulerAngles;
            m_Mesh.Translate(0f, 0f, m_OffsetZ);
        }
    }

    protected virtual void DestroyMesh() {
        if (m_Mesh != null) {
            Destroy(m_Mesh.gameObject);
        }
    }

    public virtual void DestroyMe() {
        // The mesh is a separate object, so it is destroyed here along with the actor.
        DestroyMesh();
        Destroy(this.gameObject);
    }
}
