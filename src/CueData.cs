using System;
using UnityEngine;

[Serializable]
public class CueData
{
    public string name;
    public Sprite sprite;
    public int force;
    public int aim;
    /// <summary>
    /// The price: the cue unlocks once the player has this many stars.
    /// </summary>
    public int stars;
    public int particleSystemIndex;
}
