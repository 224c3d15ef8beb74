public enum BossMove
{
    BaseLine, RandomAtBaseLine, Selletec, Bluff, RandomAtGamoverLine
}
