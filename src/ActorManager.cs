/*
 * Tracks live actors and items in two lists and keeps a count of actors for each player group.
 * Initialize must run before any other call, because it creates the lists and the counters and
 * makes this instance the static Inst.
 */
using UnityEngine;
using System.Collections;

public class ActorManager {
    public static ActorManager Inst;

    public ActionBase.PlayerGroupID myPlayerGroup;

    public ArrayList actorList;
    public ArrayList itemList;
    public int[] actorCount;

    public void Initialize(ActionBase.PlayerGroupID group) {
        Inst = this;
        myPlayerGroup = group;
        actorList = new ArrayList();
        itemList = new ArrayList();
        // There are thirteen counters, one for each group ID cast to int, so every m_PlayerGroupID
        // value must lie from 0 to 12.
        actorCount = new int[13];
        for (int i = 0; i < 13; ++i) {
            actorCount[i] = 0;
        }
    }

    public void AddActor(ActionBase actor) {
        actorList.Add(actor);
        actorCount[(int)actor.m_PlayerGroupID]++;
    }

    public void RemoveActor(ActionBase actor) {
        actorList.Remove(actor);
        actorCount[(int)actor.m_PlayerGroupID]--;
    }

    public void AddItem(AttackObject actor) {
        itemList.Add(actor);
    }

    public void RemoveItem(AttackObject actor) {
        itemList.Remove(actor);
    }

    /// <summary>
    /// Sums the counts of every group except the player's own. For example, 3 in the player's group
    /// and 2 and 4 in two other groups return 6.
    /// </summary>
    public int GetEnemyCount() {
        int num = 0;
        for (int i = 0; i < 13; ++i) {
            if (i == (int)myPlayerGroup) {
                continue;
            }
            num += actorCount[i];
        }
        return num;
    }
}
