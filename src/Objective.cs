using System;

[Serializable]
public class Objective
{
    public BlockObjectiveType BlockObjectiveType;
    public int Amount;
}
