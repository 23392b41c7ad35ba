/*
 * Checks the grid path finder on its own maps. A Map holds the blocked cells that SetBlock sets,
 * and a PathFinder placed on it plans with BuildPathEx, SearchPath and LocateTarget. Movement then
 * uses up the planned nodes step by step, through MoveToTargetNode or GWUtility.MoveToTarget.
 * Finders on the same map share its blocks, so one finder's tile can close another's way until
 * SetMoving or Clear changes it. The last test checks how LifeBar scales its fill.
 */
using GridWorld;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's path finding as GWUtility and ActionBase call it: positions through
/// GWUtility.VectorToFloat, walking through GWUtility.MoveToTarget.
/// </summary>
public class GridWorldTests
{
    /// <summary>
    /// Positions go in as the float array that GWUtility.VectorToFloat makes from a Vector3 at
    /// height 0, the form the PathFinder calls here take.
    /// </summary>
    static float[] P(float x, float z) => GWUtility.VectorToFloat(new Vector3(x, 0, z));

    /// <summary>A 10x10 map with a static wall on x=5, open at row gapZ (none when negative).</summary>
    static Map Wall(int gapZ)
    {
        Map m = new Map(10, 10);
        // Blocks the cell centres (5.5, j + 0.5) for every row but gapZ; a negative gapZ matches
        // no row, so the wall is then closed.
        for (int j = 0; j < 10; ++j)
            if (j != gapZ) m.SetBlock(5.5f, j + 0.5f, 1, 0, 0);
        return m;
    }

    [Fact]
    public void WalksAroundAWallToTheExactTarget()
    {
        new Play();
        PathFinder f = new PathFinder(Wall(8), 1.5f, 1.5f, true, 1, 2, 1);
        // The unit aims at the point returned for (8.2, 1.3), and the 200 given to BuildPathEx is
        // the node cap.
        float[] feet = f.LocateTarget(P(1.5f, 1.5f), P(8.2f, 1.3f), 1);
        Assert.True(f.BuildPathEx(P(1.5f, 1.5f), feet, 200, false));
        Transform t = new GameObject("unit").transform;
        t.position = new Vector3(1.5f, 0, 1.5f);
        // MoveToTarget returns true on arrival. Each step must stay off column x=5 except in the
        // gap row 8, and the 1000-step limit stops a unit that never arrives.
        for (int i = 0; !GWUtility.MoveToTarget(f, ref t, 0.3f, 360, 0); ++i)
        {
            Assert.False((int)t.position.x == 5 && (int)t.position.z != 8, "walked through the wall");
            Assert.True(i < 1000);
        }
        // The unit ends on the exact target, not on the tile centre, and arriving empties the node
        // list.
        Assert.Equal(8.2f, t.position.x, 3);
        Assert.Equal(1.3f, t.position.z, 3);
        Assert.Equal(0, f.NodesCount);
    }

    [Fact]
    public void AClosedWallHasNoWay()
    {
        PathFinder f = new PathFinder(Wall(-1), 1.5f, 1.5f, true, 1, 2, 1);
        Assert.False(f.BuildPathEx(P(1.5f, 1.5f), P(8.5f, 1.5f), 200, false));
        Assert.Equal(0, f.NodesCount);
        // SearchPath signals no way with a negative value, and LocateTarget gives null for (20,
        // 1), which lies outside the 10x10 map.
        Assert.True(f.SearchPath(P(1.5f, 1.5f), P(8.5f, 1.5f), 200) < 0);
        Assert.Null(f.LocateTarget(P(1.5f, 1.5f), P(20, 1), 1));
        // the node cap fails a path that is longer, and penetration goes straight through
        PathFinder g = new PathFinder(Wall(8), 1.5f, 1.5f, false, 1, 2, 1);
        // From (1.5, 1.5) the detour runs up to row 8 and back down, well over 5 nodes.
        Assert.False(g.BuildPathEx(P(1.5f, 1.5f), P(8.5f, 1.5f), 5, false));
        Assert.True(g.BuildPathEx(P(1.5f, 1.5f), P(8.5f, 1.5f), 5, true));
        Assert.Equal(1, g.NodesCount);
    }

    [Fact]
    public void AStandingUnitBlocksOthersAndAMovingOneDoesNot()
    {
        Map m = new Map(10, 3);     // only row z=1 is open
        // SetBlock here takes whole-number cell corners rather than centres, and fills rows 0 and
        // 2.
        for (int i = 0; i < 10; ++i) { m.SetBlock(i, 0, 1, 0, 0); m.SetBlock(i, 2, 1, 0, 0); }
        PathFinder guard = new PathFinder(m, 5.5f, 1.5f, true, 1, 2, 0);
        PathFinder enemy = new PathFinder(m, 1.5f, 1.5f, true, 1, 2, 1);
        // Making the guard's finder blocks its tile (5,1) at once, which closes the only open row.
        Assert.True(m.IsBlocked(5, 1, 0));
        Assert.False(enemy.BuildPathEx(P(1.5f, 1.5f), P(8.5f, 1.5f), 200, false));
        // the target's own tile counts as free, the tiles behind it do not
        Assert.Equal(4f, enemy.SearchPath(P(1.5f, 1.5f), P(5.5f, 1.5f), 50), 3);
        // LocateTarget returns the centre of the last free tile before the guard, at height 0.
        Assert.Equal(new float[] { 4.5f, 0, 1.5f }, enemy.LocateTarget(P(1.5f, 1.5f), P(5.5f, 1.5f), 1));
        guard.SetMoving(true);
        // A guard set to moving no longer blocks, so the same path now succeeds.
        Assert.True(enemy.BuildPathEx(P(1.5f, 1.5f), P(8.5f, 1.5f), 200, false));
    }

    [Fact]
    public void ClearFreesOrKeepsTheTileAndCanBeRepeated()
    {
        Map m = new Map(5, 5);
        m.SetBlock(2.5f, 2.5f, 1, 0, 0);
        PathFinder dead = new PathFinder(m, 1.5f, 1.5f, true, 1, 2, 1);
        dead.SetMoving(true);
        // Clear(true) twice, then an Update, leave the dead unit's tile free; repeating Clear does
        // not block it again.
        dead.Clear(true);
        dead.Clear(true);
        dead.Update();
        Assert.False(m.IsBlocked(1, 1, 0));

        PathFinder sold = new PathFinder(m, 3.5f, 3.5f, true, 1, 2, 1);
        // Clear(false) keeps the tile blocked, also when called twice.
        sold.Clear(false);
        sold.Clear(false);
        Assert.True(m.IsBlocked(3, 3, 0));
        // a guard dying on a static guard position: true then false keeps the static block
        PathFinder g = new PathFinder(m, 2.5f, 2.5f, true, 1, 2, 0);
        // The map blocked (2,2) with SetBlock before this finder stood on it.
        g.Clear(true);
        g.Clear(false);
        Assert.True(m.IsBlocked(2, 2, 0));
    }

    [Fact]
    public void MoveToTargetNodeStepsTurnsAndArrives()
    {
        PathFinder f = new PathFinder(new Map(10, 10), 0.5f, 0.5f, false, 1, 2, 1);
        // On an open map the path from z 0.5 to 3.5 has one node per tile crossed: three.
        Assert.True(f.BuildPathEx(P(0.5f, 0.5f), P(0.5f, 3.5f), 200, false));
        Assert.Equal(3, f.NodesCount);
        float[] pos = P(0.5f, 0.5f);
        float rot = 90;
        // A step of 0.25 moves z from 0.5 to 0.75, and the heading turns from 90 by at most the 30
        // given, to 60.
        Assert.False(f.MoveToTargetNode(ref pos, ref rot, 0.25f, 30, 0));
        Assert.Equal(0.75f, pos[2], 4);
        Assert.Equal(60f, rot, 3);
        // A step of 5 is longer than the way left, so the position stops on the last node at 3.5
        // instead of overshooting.
        Assert.True(f.MoveToTargetNode(ref pos, ref rot, 5f, 30, 0));
        Assert.Equal(3.5f, pos[2], 4);
        Assert.Equal(0, f.NodesCount);
        // the tolerance is a strict "closer than"
        Assert.True(f.BuildPathEx(P(0.5f, 3.5f), P(0.5f, 6.5f), 200, false));
        pos = P(0.5f, 3.5f);
        // Tolerance 1: a step of 2 ends at z 5.5, exactly 1 from 6.5, which is not closer, so
        // false; 0.1 more leaves 0.9, so true.
        Assert.False(f.MoveToTargetNode(ref pos, ref rot, 2f, 30, 1f));
        Assert.True(f.MoveToTargetNode(ref pos, ref rot, 0.1f, 30, 1f));
    }

    [Fact]
    public void RotateToTargetTurnsTheShortWayByTheStep()
    {
        PathFinder f = new PathFinder(new Map(2, 2), 0, 0, false, 1, 2, 1);
        float[] o = P(5, 5);
        // Toward +x the heading is 90, and a step of 500 reaches it in one call.
        Assert.Equal(90f, f.RotateToTarget(o, P(6, 5), 0, 500), 3);
        // Toward -x the heading is 270; from 10 the short way runs down through 0, so one step of
        // 20 gives -10, kept in range as 350.
        Assert.Equal(350f, f.RotateToTarget(o, P(4, 5), 10, 20), 3);
        // When the target equals the origin, the heading stays as given.
        Assert.Equal(123f, f.RotateToTarget(o, o, 123, 5), 3);
    }

    [Fact]
    public void LifeBarFillFollowsLifeOverMaxLife()
    {
        new Play();
        GameObject root = new GameObject("lifebar");
        Transform fill = new GameObject("fill").transform;
        fill.parent = root.transform;
        LifeBar bar = root.AddComponent<LifeBar>();
        bar.m_Bar = fill;
        // The fill width is life over max life: 50 / 100 = 0.5.
        bar.Ini(50, 100, 0.01f, 0.075f);
        Assert.Equal(0.5f, fill.localScale.x, 3);
        bar.UpdateLife(30, 120);
        Assert.Equal(0.25f, fill.localScale.x, 3);
        // 30 / 120 = 0.25 wide, and x moves by (0.25 - 1) / 2 = -0.375, so the fill stays against
        // the left end of the bar.
        Assert.Equal(-0.375f, fill.localPosition.x, 3);
        bar.UpdateLife(0, 120);
        // Zero life gives zero width.
        Assert.Equal(0f, fill.localScale.x, 3);
    }
}
