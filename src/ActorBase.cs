/*
 * Component that caches its own transform in m_Transform when Serialized runs.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/ActionBase")]
public class ActorBase : MonoBehaviour {
    [System.NonSerialized]
    public Transform m_Transform;

    protected virtual void Serialized() {
        m_Transform = transform;
    }
}
