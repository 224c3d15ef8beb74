public enum CollisionType
{
    None, Side, PassThrough, DeathFront, DeathSide, DeathSqueeze
}
