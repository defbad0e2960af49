/*
 * A prize popup shown and hidden through its animator's Visible flag. SetItemType picks an entry
 * from the serialized items list by index and shows its sprite and localized description. It also
 * gives the text's Localize component the same term.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using System;

public class PrizeWindow : MonoBehaviour
{
    [HideInInspector] public bool opened;

    [SerializeField] private List<Item> items;

    [System.Serializable]
    public class Item
    {
        public Sprite sprite;
        public LocalizedString desc;
    }
    
    [Header("References")]
    [SerializeField] private UnityEngine.UI.Image itemImage;
    [SerializeField] private TextMeshProUGUI itemText;
    [SerializeField] private Animator animator;

    public static PrizeWindow Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
    }

    public void Show()
    {
        opened = true;
        animator.SetBool("Visible", true);
    }

    public void Hide()
    {
        opened = false;
        animator.SetBool("Visible", false);
    }

    public void SetItemType(int type)
    {
        // type must be a valid index into items, or the list indexer throws.
        itemImage.sprite = items[type].sprite;
        // The LocalizedString converts to its translation for the current language.
        itemText.text = items[type].desc;
        itemText.GetComponent<Localize>().SetTerm(items[type].desc.mTerm);
    }
}
