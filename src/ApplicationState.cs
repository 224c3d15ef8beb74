public enum ApplicationState
{
    Splash, Gameplay, Loot, Customize, GiftLoot
}
