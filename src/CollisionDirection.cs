public enum CollisionDirection
{
    None, Front, Left, Right
}
