using UnityEngine;

public class GameProgressBarLines : MonoBehaviour
{
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Shows children up to Star1Score / 100 + 2; a Star1Score of 300 shows indices 0 to 5.
            transform.GetChild(i).gameObject.SetActive(i <= (GameManager.Instance.currentLevel.starsScores.Star1Score / 100f + 2f));
        }
    }

}
