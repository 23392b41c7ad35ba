/*
 * Enemy actor that initializes on Start and runs UpdateAction each frame. During game over it only
 * keeps the idle1 animation playing.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Enemy/BasicEnemy")]
public class BasicEnemy : ActionBase {
    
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
}
