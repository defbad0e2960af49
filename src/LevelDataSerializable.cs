using System;
using UnityEngine;

/// <summary>
/// The part of a level that LevelDataCopy writes to and reads from LevelCopy.json.
/// </summary>
[Serializable]
public class LevelDataSerializable
{
    public LevelDataForMenu levelDataForMenu;
    public int tries;
    public int[] potTypes;
    public StarsScores starsScores;
    public Vector2 whiteBallPos;
}
