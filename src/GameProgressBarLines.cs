using UnityEngine;

public class GameProgressBarLines : MonoBehaviour
{
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Shows children up to firstStar / 100 + 2; a firstStar of 300 shows indices 0 to 5.
            transform.GetChild(i).gameObject.SetActive(i <= (GameManager.Instance.currentLevel.starsScores.firstStar / 100f + 2f));
        }
    }

}
