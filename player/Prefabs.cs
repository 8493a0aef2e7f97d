// Registers the prefabs the game instantiates or loads: the menu's and the Game scene's.
public static class Prefabs
{
    public static void Register()
    {
        MenuPrefabs.Register();
        GamePrefabs.Register();
    }
}
