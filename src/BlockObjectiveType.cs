public enum BlockObjectiveType
{
    None, Coin
}
