/*
 * On Start, makes every click of the sibling Button play AudioManager's button sound. It relies on
 * AudioManager having set its Instance in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonController : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(AudioManager.Instance.OnButtonClicked);
    }

    void Update()
    {

    }
}
