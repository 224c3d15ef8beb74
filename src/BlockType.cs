public enum BlockType
{
    Solid, ActivateFromSide, DeathFromAllSides, Hole, Gate
}
