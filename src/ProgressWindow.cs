/*
 * Builds a horizontal roadmap from CueShop's cue list, with cue items and bar stars alternating
 * above and below the bar. It then follows the player's star count. Awake populates first and only
 * then subscribes and applies the current count. That order matters because OnStarsChanged indexes
 * cues and barStars in parallel. On each change, cues are locked or unlocked, stars are marked
 * reached, and the bar is stretched between the two stars that bracket the count.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ProgressWindow : MonoBehaviour
{
    private Animator animator;
    [HideInInspector]
    public bool opened;

    public static ProgressWindow Instance { get; private set; }

    [Header("References")]
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private GameObject cuePrefab;
    [SerializeField]
    private Transform cuesHolder;

    private List<CueItem> cues = new List<CueItem>();

    [Space]
    [SerializeField]
    private RectTransform bar;
    [SerializeField]
    private RectTransform barBG;
    [HideInInspector]
    public List<BarStar> barStars = new List<BarStar>();

    [Header("Star")]
    [SerializeField]
    private GameObject barStarPrefab;
    [SerializeField]
    private Transform barStarsHolder;

    [Space]
    [SerializeField]
    private TextMeshProUGUI currentStarsText;

    private void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
        Populate();

        PlayerData.Instance.StarsChangedHandler += OnStarsChanged;
        OnStarsChanged(PlayerData.Instance.Stars);
    }
    protected void OnStarsChanged(int stars)
    {
        // Unity's equality reports a destroyed component as null, so an event that arrives after
        // destruction does nothing.
        if (this == null)
            return;

        for (int i = 0; i < cues.Count; i++)
        {
            cues[i].SetLocked(cues[i].data.stars > stars);
        }

        for (int i = 0; i < barStars.Count; i++)
        {
            barStars[i].SetReached(barStars[i].price <= stars);
        }

        BarStar fromStar = null;
        BarStar toStar = null;

        // This picks the first cue whose threshold is at least the count, and the one before it.
        // It only brackets correctly if thresholds ascend. For example, with thresholds 0, 10 and
        // 25 and a count of 15, from is 10 and to is 25. A count above every threshold sets
        // neither star, so the bar keeps its old width.
        for (int i = 0; i < cues.Count; i++)
        {
            if (stars <= cues[i].data.stars)
            {
                toStar = barStars[i];

                if (i == 0)
                {
                    fromStar = barStars[i];
                    break;
                }

                fromStar = barStars[i - 1];
                break;
            }
        }

        if (fromStar != null && toStar != null)
        {
            if (stars == fromStar.price || fromStar == toStar)
            {
                bar.sizeDelta = new Vector2(10 + fromStar.GetComponent<RectTransform>().anchoredPosition.x, bar.sizeDelta.y);
            }
            else
            {
                // The 600 matches the spacing Populate gives the stars. With from=10 at anchored x
                // 620, to=25 and a count of 15, the ratio is 40, the increment is 200 and the
                // width is 830.
                float ratio = 600f / (toStar.price - fromStar.price);
                float increment = ratio * (stars - fromStar.price);

                bar.sizeDelta = new Vector2(10 + fromStar.GetComponent<RectTransform>().anchoredPosition.x + increment, bar.sizeDelta.y);
            }
        }
    }

    public void OpenWindow()
    {
        opened = true;
        // Records that the roadmap was opened and hides the pointing-hand hint.
        PlayerPrefs.SetInt("ClickedRoadmap", 1);
        Menu.Instance.roadmapHand.SetActive(false);
        animator.SetBool("Visible", true);
    }

    public void CloseWindow()
    {
        opened = false;
        animator.SetBool("Visible", false);
    }

    [ContextMenu("Populate")]
    public void Populate()
    {
        List<CueData> cueDatas = CueShop.Instance.initialCueDatas;

        for (int i = 0; i < cueDatas.Count; i++)
        {
            bool top = i % 2 == 0;
            // Every entry is 600 units right of the one before, starting at 20; even indices sit
            // above the bar and odd ones below.
            int x = 20 + i * 600;

            GameObject cue = Instantiate(cuePrefab, Vector3.zero, Quaternion.identity, cuesHolder);
            cue.GetComponent<RectTransform>().anchoredPosition = new Vector3(x, 240 * (top ? 1 : -1), 0);
            cue.GetComponent<RectTransform>().SetLocalZ(0);

            var item = cue.GetComponent<CueItem>();
            item.data = cueDatas[i];
            item.UpdateValues();
            cues.Add(item);

            GameObject star = Instantiate(barStarPrefab, barStarsHolder);
            star.GetComponent<RectTransform>().localPosition = new Vector3(x, 120 * (top ? 1 : -1), 0);

            var barStar = star.GetComponent<BarStar>();
            barStar.Init(cueDatas[i].stars, top);
            barStars.Add(barStar);

            // The last entry is still created and added to both lists, so it can act as a bar
            // target, but it is not shown.
            if (i == cueDatas.Count - 1)
            {
                cue.SetActive(false);
                star.SetActive(false);
            }
        }
    }
}
