using System;

[Serializable]
public class LevelDataForMenu
{
}
