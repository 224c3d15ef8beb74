/*
 * Lists all powerup settings and hands out copies by type.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllPowerups : ScriptableObject
{
    public List<PowerupSettings> Powerups;

    /// <summary>
    /// Returns an Instantiate copy of the first entry whose type matches, so changes made at
    /// runtime leave the asset untouched. Logs an error and returns null when nothing matches.
    /// </summary>
    public PowerupSettings GetPowerup(PowerupType pType)
    {
        foreach(PowerupSettings power in Powerups)
        {
            if(power.PowerupType == pType)
            {
                return Instantiate(power);
            }
        }
        Debug.LogError("Did not find powerup among AllPowerups scriptable object " + pType);
        return null;
    }
}
