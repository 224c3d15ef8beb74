public enum PowerupType
{
    EMPTY
}
