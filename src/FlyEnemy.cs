/*
 * Flying enemy that records itself on GWUtility's m_flymap grid and rises to a fixed height above
 * the ground. During game over it only idles; otherwise it runs the shared action loop.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Enemy/FlyEnemy")]
public class FlyEnemy : ActionBase {
    private float m_flyHeight;

    private void Start() {
        Initialize();
    }

    private void Update() {
        if (GameManager.IsState(GameManager.GAMEOVER.Instance)) {
            if (m_HasAnimation && !m_Animator.IsPlaying("idle1")) {
                m_Animator.CrossFade("idle1");
            }
            return;
        }

        UpdateAction();
    }

    protected override void UpdateMapData(ActionBase actor) {
        int x = (int)(m_Transform.position.x);
        int y = (int)(m_Transform.position.z);
        // The cell comes from truncating x and z to ints, so a position of (3.7, 0, 5.2) gives
        // cell (3, 5).
        var data = (GWUtility.MapData)GWUtility.Instance.m_flymap.GetData(x, y);
        if (actor == null) {
            // Clearing removes only this actor, so a cell already claimed by another actor is left
            // alone.
            if (data.actor == this) {
                data.actor = null;
            }
        } else {
            data.actor = actor;
        }
    }

    protected override void UpdateMesh() {
        // Climbs 3 units per second and is clamped at 1.5, so it reaches full height 0.5 seconds
        // after starting from zero. The height is written to the transform itself, and no
        // m_OffsetZ is applied to the mesh.
        if (m_flyHeight < 1.5f) {
            m_flyHeight += Time.deltaTime * 3.0f;
        }
        if (m_flyHeight > 1.5f) {
            m_flyHeight = 1.5f;
        }
        Vector3 pos = m_Transform.position;
        pos.y = m_flyHeight;
        m_Transform.position = pos;

        if (m_Mesh != null) {
            m_Mesh.position = pos;
            m_Mesh.eulerAngles = m_Transform.eulerAngles;
        }
    }
}
