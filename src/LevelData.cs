/*
 * Holds one level's settings (two-star score, pot types, tries, white ball start and table
 * sprites) and pushes the pot types to GameManager's pots. It also runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[ExecuteInEditMode]
public class LevelData : MonoBehaviour
{
	public LevelDataForMenu levelDataForMenu;

	[SpaceAttribute]
	public StarsScores starsScores;
	/// <summary>
	/// Score for two stars; GameProgressBar derives all star thresholds from it.
	/// </summary>
	public int twoStarsScore;

	[HeaderAttribute("Don't touch")]
	[SerializeField]
	public int[] potTypes = new int[6];

	[SpaceAttribute]
	[SerializeField]
	public int tries = 3;
	
	[SerializeField]
	public Vector2 whiteBallPos;

	[SerializeField]
	public Sprite tableBordersTexture;
	[SerializeField]
	public Sprite tableTexture;
	[SerializeField]
	public Sprite floorTexture;

	void Start()
	{

	}

    /// <summary>
    /// Cycles a pot through types 0 to 7, so 7 wraps to 0, and applies the new type to the matching
    /// pot.
    /// </summary>
    public void IncrementPotType(int index)
    {
        potTypes[index]++;

        if (potTypes[index] > 7)
        {
            potTypes[index] = 0;
        }

		GameManager.Instance.pots[index].SetType(potTypes[index], true);
    }

	/// <summary>
	/// For types 2 and up, a level containing ball potType + 7 switches the pot to potType + 8;
	/// e.g. type 2 becomes 10 when ball 9 is present. With null, the stored types are used as they
	/// are.
	/// </summary>
	public void UpdateTablePots(HashSet<int> ballNumbers = null)
    {
			for (int i = 0; i < potTypes.Length; i++)
			{
				var potType = potTypes[i];

				if (potType >= 2 && ballNumbers != null)
				{
					if (ballNumbers.Contains(potType + 8 - 1))
					{
						potType += 8;
					}
				}

				GameManager.Instance.pots[i].SetType(potType, true);
			}
	}

	void Update()
	{
		
	}
}
[Serializable]
public class StarsScores
{
	public int firstStar;
	public int secondStar;
	public int thirdStar;
}
