/*
 * Shows one star marker on a score bar. Init stores the marker's price, shows it as text, and
 * turns the pointer 0 degrees when up or 180 when down. SetReached switches the reached graphic
 * and picks the reached or unreached text colour. Nothing else reads price here.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BarStar : MonoBehaviour
{
    [HideInInspector] public int price;

    [Header("References")]
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private GameObject starReachedObj;
    [SerializeField] private Color reachedColor;
    [SerializeField] private Color unreachedColor;
    [SerializeField] private Transform pointer;

    public void Init(int p, bool isUp)
    {
        price = p;
        text.text = price.ToString();
        pointer.localEulerAngles = isUp ? Vector3.zero : new Vector3(0,0,180);
    }

    public void SetReached(bool reached)
    {
        starReachedObj.SetActive(reached);
        text.color = reached ? reachedColor : unreachedColor;
    }


}
