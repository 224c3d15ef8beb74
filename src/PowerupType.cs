public enum PowerupType
{
    EMPTY, Big, Shield
}
