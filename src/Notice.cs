/*
 * A singleton popup controller. Awake caches Text, Image and PackageElement references found by
 * fixed child paths under the assigned panels. Each Show method activates its panel through
 * TogglePanel, which hides the previous one, then fills in content and fires an Animator trigger:
 * "Error" for the error, gem and free-skin popups, and "Hint" for the hint and package popups.
 * Text comes from LanguageManager, and the collectible hint shows the required trunk and bud skins
 * and a level range.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notice : MonoBehaviour
{
    public static Notice instance;

    public GameObject ErrorPanel;
    public GameObject GemPanel;

    public GameObject HintPanel;
    public GameObject FreeSkinPanel;
    public GameObject PackagePanel;
    public GameObject TipPanel;

    Text errorMsg;

    Animator noticeAnim;

    Text hintTitle, hintTitleDesc;
    GameObject tSkinPanel;
    Text tSkinText;

    GameObject bSkinPanel;
    Text bSkinText;

    Text lvText;


    Text fSkinText;
    Image fSkinImage;

    Text packageText;
    PackageElement[] packageElements;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // Removes only this component from a duplicate instance; its GameObject stays.
            Destroy(this);
        }

        noticeAnim = GetComponent<Animator>();

        // Find returns null if a path does not match the panel hierarchy, and the chained
        // GetComponent then throws, so these paths must follow the prefab layout.
        errorMsg = ErrorPanel.transform.Find("Text").GetComponent<Text>();

        hintTitle = HintPanel.transform.Find("Image/Title/Text").GetComponent<Text>();
        hintTitleDesc = HintPanel.transform.Find("Image/Desc").GetComponent<Text>();
        tSkinPanel = HintPanel.transform.Find("Image/TrunkTerm").gameObject;
        tSkinText = tSkinPanel.transform.Find("Text").GetComponent<Text>();

        bSkinPanel = HintPanel.transform.Find("Image/BudTerm").gameObject;
        bSkinText = bSkinPanel.transform.Find("Text").GetComponent<Text>();

        lvText = HintPanel.transform.Find("Image/LevelTerm/Text").GetComponent<Text>();

        fSkinText = FreeSkinPanel.transform.Find("back/Body/Desc").GetComponent<Text>();
        fSkinImage = FreeSkinPanel.transform.Find("back/Body/Image").GetComponent<Image>();

        packageText = PackagePanel.transform.Find("back/Title").GetComponent<Text>();
        packageElements = PackagePanel.transform.Find("back/Body").GetComponentsInChildren<PackageElement>();

    }

    public void ShowError(int errorCode)
    {
        TogglePanel(ErrorPanel);
        ErrorPanel.SetActive(true);
        noticeAnim.SetTrigger("Error");

        errorMsg.text = LanguageManager.instance.GetErrorMsg(errorCode);
    }

    public void ShowGemLack()
    {
        TogglePanel(GemPanel);
        noticeAnim.SetTrigger("Error");
    }

    GameObject currentPanel;

    /// <summary>
    /// Only one panel is shown at a time; currentPanel remembers it, and on the first call there is
    /// nothing to hide.
    /// </summary>
    void TogglePanel(GameObject panel)
    {
        if (currentPanel != null)
        {
            currentPanel.SetActive(false);
        }

        panel.SetActive(true);
        currentPanel = panel;
    }

    public void ShowFreeSkin(int treeSkinIdx)
    {

        TogglePanel(FreeSkinPanel);

        fSkinText.text = LanguageManager.instance.GetSkinName(SkinType.TRUNK, treeSkinIdx);
        // The same index selects both the localized name and the sprite, so both lists must share
        // skin ordering.
        fSkinImage.sprite = GameManager.instance.skinm.trunkSkinImage[treeSkinIdx];
        noticeAnim.SetTrigger("Error");
    }

    public void ShowPurchasePackage(int packageIdx)
    {
        TogglePanel(PackagePanel);
        packageText.text = LanguageManager.instance.packageADText(3);
        // Passed by ref, so InitPackage can replace the cached element array.
        PackageAD.instance.InitPackage(ref packageElements, packageIdx);

        noticeAnim.SetTrigger("Hint");

    }

    public void ShowHint(int idx)
    {
        Collectible collectible = GameManager.instance.cllcm.collectibles[idx];

        TogglePanel(HintPanel);

        noticeAnim.SetTrigger("Hint");

        hintTitle.text = LanguageManager.instance.GetCollectibleHintTitle(true);
        hintTitleDesc.text = LanguageManager.instance.GetCollectibleHintTitle(false);


        // A term of 0 means no skin is required, and the matching sub-panel is hidden.
        bool isContain = collectible.trunkSkinTerms != 0;
        tSkinPanel.SetActive(isContain);
        if (isContain)
        {
            tSkinText.text = LanguageManager.instance.GetSkinName(SkinType.TRUNK, collectible.trunkSkinTerms);
        }

        isContain = collectible.budSkinTerms != 0;
        bSkinPanel.SetActive(collectible.budSkinTerms != 0);
        if (isContain)
        {
            bSkinText.text = LanguageManager.instance.GetSkinName(SkinType.BUD, collectible.budSkinTerms);
        }


        // 0 and 10000 are treated as open bounds and left blank: min 5 with max 10000 displays "5
        // ~ ".
        lvText.text = string.Format("{0} ~ {1}",
                                    (collectible.minLv == 0) ? string.Empty : collectible.minLv.ToString(),
                                    (collectible.maxLv == 10000) ? string.Empty : collectible.maxLv.ToString());

        AudioManager.instance.PlayUI();

    }

    public void ShowHint(string msg)
    {
        TogglePanel(HintPanel);
        noticeAnim.SetTrigger("Hint");

        // This title is a fixed literal, unlike the localized title of the collectible hint.
        hintTitle.text = "Message";
        hintTitleDesc.text = msg;
        AudioManager.instance.PlayUI();
    }
}
