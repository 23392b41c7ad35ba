/*
 * A BasicGuard subclass whose per-frame Update only runs UpdateAction.
 */
using UnityEngine;

public class GuardSpear : BasicGuard
{

    void Update()
    {
        UpdateAction();
    }
}
