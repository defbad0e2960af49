/*
 * Keeps the level score and shows it as three star images that fill smoothly. Every star threshold
 * derives from the current level's twoStarsScore: half of it, the value itself, and the value plus
 * 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameProgressBar : MonoBehaviour
{
	public static GameProgressBar Instance 
	{
		get;
		set;
	}

	[HideInInspector]
	public int score;
	float displayedScore;

	[SerializeField] Image[] starImgs;

	private int twoStarsScore => GameManager.Instance.currentLevel.twoStarsScore;

	/// <summary>
	/// Score worth one more star: twoStarsScore when below it, otherwise 100 above it.
	/// </summary>
	int GetScoreWithExtraStar()
	{
		if (score < twoStarsScore)
		{
			return twoStarsScore;
		}
		else
		{
			return twoStarsScore + 100;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Turns a score into 0 to 3 stars with fractions; -1 means use score. With twoStarsScore 1000
	/// the thresholds are 500, 1000 and 1100, so 750 gives 1 + InverseLerp(500, 1000, 750) = 1.5.
	/// </summary>
	float GetStarsRational(float s = -1f)
	{
		if (s == -1f)
		{
			s = score;
		}

		float[] scores = { twoStarsScore / 2f, twoStarsScore, twoStarsScore + 100 };
		for (int i = 0; i < 3; i++)
		{
			if (s < scores[i])
			{
				return i + Mathf.InverseLerp(i == 0 ? 0 : scores[i - 1], scores[i], s);
			}
		}

		return 3;
	}

	public int GetEarnedStarsCount(bool withExtraStar = false)
    {
		return Mathf.FloorToInt(GetStarsRational(withExtraStar ? GetScoreWithExtraStar() : score));
    }

	public void ResetScore()
	{
		score = 0;
	}

	public int AddScore(int s)
	{
		// Scores cap at twoStarsScore, so the third star comes only from the extra star, which a
		// later gain keeps. Returns the actual change, which is negative for negative s.
		int max = Mathf.Min(score + s, Mathf.Max(score, twoStarsScore));
		int diff = max - score;
		this.score = max;
		return diff;
	}

	public void AddExtraStar()
	{
		score = GetScoreWithExtraStar();
	}

	void Update()
	{
		// The shown score eases toward score, and star i fills by rational - i, which Mathf.Lerp
		// clamps to 0..1.
		displayedScore = Mathf.Lerp(displayedScore, score, Time.deltaTime * 10);

		float rational = GetStarsRational(displayedScore);
		for (int i = 0; i < 3; i++)
		{
			starImgs[i].fillAmount = Mathf.Lerp(0f, 1f, rational - i);
		}
	}
}
