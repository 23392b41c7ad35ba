/// <summary>The world map, shop and camp scenes.</summary>
static class MapScenes
{
    public static void Register(GameHost host)
    {
    }
}
