/*
 * Builds and runs the cue shop. Start creates one row per configured cue data the loop covers,
 * then selects the cue index saved in PlayerPrefs. Opening the shop re-locks each row against the
 * player's star count and scrolls to the selected row. Selecting saves the index and, when a
 * CueController exists, passes it the cue's image, data and aim multiplier.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CueShop : MonoBehaviour
{
    private Animator animator;
    [HideInInspector] public int selectedCueIndex = -1;
    [HideInInspector] public bool opened;

    public List<CueData> initialCueDatas = new List<CueData>();
    [HeaderAttribute("Stats")]
    public GameObject statsBarPrefab;
    public Color statColor0;
    public Color statColor1;
    [HeaderAttribute("References")]
    public GameObject rowPrefab;
    public Transform content;
    [HideInInspector] public List<CueItem> cues = new List<CueItem>();
    public Animator shopFade;

    public static CueShop Instance { get; private set; }
    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        PopulateShop();
        // The saved index defaults to 0, so a first launch selects the first row. selectedCueIndex
        // starts at -1, so this first selection is never skipped as a repeat.
        SelectCue(cues[PlayerPrefs.GetInt("SelectedCue")]);
    }

    private void PopulateShop()
    {
        for (int i = 0; i < initialCueDatas.Count - 1; i++)
        {
            // Rows stack downward 260 units apart from y -160, so row 2 sits at -680.
            Vector2 pos = new Vector2(0, -160 - i * 260);
            GameObject row = Instantiate(rowPrefab, Vector2.zero, Quaternion.identity, content);
            row.GetComponent<RectTransform>().anchoredPosition = pos;
            row.transform.SetLocalZ(0);
            CueItem item = row.GetComponent<CueItem>();
            item.data = initialCueDatas[i];
            item.UpdateValues();
            cues.Add(item);
        }
    }

    void Refresh()
    {
        for (int i = 0; i < cues.Count; i++)
        {
            // A cue stays locked while its star requirement is above the player's stars: a cue
            // needing 5 stars is locked at 4 and unlocked at 5.
            cues[i].SetLocked(cues[i].data.stars > PlayerData.Instance.Stars);
        }
        // OpenShop overwrites this scroll position straight away with the selected row's offset.
        content.GetComponent<RectTransform>().SetAnchoredY(-1000);
    }

    public int GetIndexOfCue(CueItem cue)
    {
        for (int i = 0; i < cues.Count; i++)
        {
            // Matches by name, so two cues with the same name both resolve to the first one. The
            // method returns -1 when nothing matches.
            if (cue.data.name == cues[i].data.name)
            {
                return i;
            }
        }
        return -1;
    }

    public void SelectCue(CueItem cue)
    {
        int cueIndex = GetIndexOfCue(cue);
        if (cueIndex == selectedCueIndex) return; // you cant select already selected cue
         
        // The index is saved before the UI updates, so the choice survives a restart even if no
        // CueController is present.
        PlayerPrefs.SetInt("SelectedCue", cueIndex);
        selectedCueIndex = cueIndex;

        for (int i = 0; i < cues.Count; i++)
        {
            cues[i].selectedHighlight.SetActive(i == selectedCueIndex);
        }
        if (CueController.Instance != null)
        {
            CueController.Instance.ChangeCueImage(cue);
            CueController.Instance.cueData = cue.data;
            // Maps aim 0 to 10 onto a multiplier of 1 to 3; aim 5 gives 2.
            CueController.Instance.aim = 1 + (cue.data.aim / 5f);
        }
    }
    public void OpenShop()
    {
        opened = true;
        animator.SetBool("Visible", true);
        // Only in the scene at build index 0 does opening also tell Menu about the shop.
        if(SceneManager.GetActiveScene().buildIndex == 0)
        {
            Menu.Instance.SetReviewedCueInShop(1); 
        }
        shopFade?.SetBool("Visible", true);
        Refresh();
        // Mirrors the row layout: for index 2 the content moves to y 680, the negation of that
        // row's -680.
        content.GetComponent<RectTransform>().SetAnchoredY(160 + 260 * selectedCueIndex);
    }

    public void CloseShop()
    {
        opened = false;
        animator.SetBool("Visible", false);
        shopFade?.SetBool("Visible", false);
    }

}
