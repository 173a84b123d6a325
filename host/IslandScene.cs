namespace Host
{
    /// <summary>
    /// The island scene with the main menu over it, as the game's scenes hold it. Each area builds
    /// its own objects; later areas can find earlier ones through the kit.
    /// </summary>
    public static class IslandScene
    {
        public static void Build(SceneKit kit)
        {
            MenuScene.Build(kit);
            WorldScene.Build(kit);
            ShopScene.Build(kit);
            CraftScene.Build(kit);
            PetScene.Build(kit);
            SettingsScene.Build(kit);
        }
    }
}
