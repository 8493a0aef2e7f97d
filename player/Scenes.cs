using UnityEngine.StandIn;

/// <summary>The scenes the game loads, by name and build index, and the prefabs it instantiates or loads.</summary>
public static class Scenes
{
    public const string Splash = "splash";
    public const string MainMenu = "mainMenu";
    public const string Loading = "loadingScene";
    public const string Game = "Game";

    public static void Register()
    {
        MenuPrefabs.Register();
        GamePrefabs.Register();
        Host.RegisterScene(Splash, 0, SplashScene.Build);
        Host.RegisterScene(MainMenu, 1, MainMenuScene.Build);
        Host.RegisterScene(Loading, 2, LoadingSceneBuilder.Build);
        Host.RegisterScene(Game, 3, GameScene.Build);
    }
}
