using UnityEngine;

[AddComponentMenu("Game/Actor/ItemBase")]
public class ItemBase : ActorBase {
    public float m_LiveTime = 3.0f;
    protected float m_FallSpeed = 5f;

    private void Start() {
    }

    private void Update() {
    }

    /// <summary>
    /// Drops the item to the ground at m_FallSpeed units per second, then removes it once its
    /// lifetime runs out.
    /// </summary>
    public virtual void UpdateAction() {
        Vector3 pos = m_Transform.position;
        if (pos.y > 0) {
            pos.y -= m_FallSpeed * Time.deltaTime;
        } else {
            // Clamps any overshoot below zero, so the item rests exactly on y = 0.
            pos.y = 0;
        }
        m_Transform.position = pos;

        // Stops counting once m_LiveTime reaches zero.
        if (m_LiveTime > 0) {
            m_LiveTime -= Time.deltaTime;
        }
        // A remainder of zero or less destroys the item: with 3 seconds and 0.02 second frames, it
        // is removed on the frame that reaches zero.
        if (m_LiveTime <= 0) {
            DestroyMe();
        }
    }

    public virtual void Initialize(float point) {
    }

    public virtual void Excute() {
    }

    public virtual void DestroyMe() {
        Destroy(this.gameObject);
    }
}
