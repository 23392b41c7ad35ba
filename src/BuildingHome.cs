/*
 * Home building whose damage goes to the player's life instead of its own. It never moves,
 * searches or attacks. While the player still has life, each linked tower fires back at whoever
 * dealt the damage.
 */
using UnityEngine;

[AddComponentMenu("Game/Actor/Guard/BuildingHome")]
public class BuildingHome : ActionBase {
    public BuildingTower m_tower1;
    public BuildingTower m_tower2;

    private void Start() {
        Initialize();
    }

    protected override void UpdateAction() {
    }

    protected override bool FindWay() {
        return false;
    }

    protected override bool FindTarget() {
        return false;
    }

    protected override void DoAttack() {
    }

    public override void SetDamage(ActionBase actor, float damage) {
        PlayerController.Inst.SetDamage(damage);

        if (PlayerController.Inst.m_Life > 0) {
            if (m_tower1 != null) {
                m_tower1.SetAttack(actor);
            }
            if (m_tower2 != null) {
                m_tower2.SetAttack(actor);
            }
        }
    }

    private void OnDrawGizmos() {
        Gizmos.DrawIcon(this.transform.position, "Home.tif");
    }
}
