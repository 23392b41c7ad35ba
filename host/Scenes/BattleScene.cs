/// <summary>The battle scene that every SP_n level number uses.</summary>
static class BattleScene
{
    public static void Register(GameHost host)
    {
    }
}
