/*
 * Shows a pocket's state and sets its collider to match. Type 0 disables the collider and
 * highlights, 1 shows the wrong-hole sprite with a solid collider, and 2 or more makes the
 * collider a trigger and lights the hole and border in a ball colour. ResetType restores the type
 * last saved with setAsDefault. Awake reads the children in fixed order: wrong sprite and
 * collider, light, border.
 */
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class Pot : MonoBehaviour
{
    [HideInInspector] public int type;
    [HideInInspector] public int defalutType;
    [HideInInspector] public Collider blockCollider;
    [HideInInspector] public SpriteRenderer holeWrong;
    [HideInInspector] public SpriteRenderer holeLight;
    [HideInInspector] public SpriteRenderer border;
    [HideInInspector] public AudioSource audioSource;

    [Header("References")]
    public TextMeshProUGUI colorText;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        holeWrong = transform.GetChild(0).GetComponent<SpriteRenderer>();
        blockCollider = transform.GetChild(0).GetComponent<Collider>();
        holeLight = transform.GetChild(1).GetComponent<SpriteRenderer>();
        border = transform.GetChild(2).GetComponent<SpriteRenderer>();
    }

    public void SetType(int t, bool setAsDefault = false)
    {
        type = t;
        if (setAsDefault)
        {
            defalutType = t;
        }
        holeLight.enabled = type >= 2;
        border.enabled = type >= 2;
        holeWrong.enabled = type == 1;
        blockCollider.enabled = type != 0;
        if (type == 1)
        {
            blockCollider.isTrigger = false;
        }
        else
        {
            blockCollider.isTrigger = true;
            if (type >= 2)
            {
                // The colour index wraps past 8: type 11 gives index 10, then 2, so ballsColors[1]
                // and potSprites[1]; the label shows type − 1, here 10.
                int index = type - 1;
                if (index > 8)
                {
                    index -= 8;
                }
                holeLight.color = GameManager.Instance.ballsColors[index - 1];
                border.sprite = GameManager.Instance.potSprites[index - 1];
            }
        }
        colorText.enabled = holeLight.enabled;
        colorText.text = (type - 1).ToString();
    }

    public void ResetType()
    {
        SetType(defalutType);
    }
}
