public enum BlockObjectiveType
{
    None, Coin, Crate, Ice, Gem
}
