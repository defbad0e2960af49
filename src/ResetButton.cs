/*
 * Restarts the current level through GameManager when its button calls GoToScene.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour
{

    public void GoToScene()
    {
        GameManager.Instance.RetryLevel();
    }


}
