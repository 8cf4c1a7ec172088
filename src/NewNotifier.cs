/*
 * A "new" badge placed under a Button or Toggle. Start hooks the parent's click event, or its
 * value change, and the first such event reports the parent to NewNotifierManager, which records
 * it as seen, and then destroys the badge. Start also resets the badge's scale and edge offsets.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class NewNotifier : MonoBehaviour
{

	// Use this for initialization
	public void Start ()
    {
        // The parent is looked up for both a Button and a Toggle, so a parent with either control
        // gets a listener.
        Button button = transform.parent.GetComponent<Button>();

	    if(button != null)
        {
            button.onClick.AddListener(ReportShow);
        }

        Toggle toggle = transform.parent.GetComponent<Toggle>();

        if(toggle != null)
        {
            toggle.onValueChanged.AddListener(ReportShow);
        }

        var rectTransform = GetComponent<RectTransform>();
        rectTransform.localScale = Vector2.one;
        rectTransform.offsetMax = rectTransform.offsetMin = Vector2.one;
    }
    static Vector2 rectPos = new Vector2(-5f, 10f);
    static Vector2 rectSizeDelta = new Vector2(70f, 70f);

    void ReportShow()
    {
        NewNotifierManager.instance.ReportNotifier(transform.parent);
        Destroy(gameObject);
    }

    /// <summary>
    /// Turning the toggle off does nothing, so the badge stays until it is switched on.
    /// </summary>
    void ReportShow(bool isOn)
    {
        if(isOn)
        {
            NewNotifierManager.instance.ReportNotifier(transform.parent);
            Destroy(gameObject);
        }
    }
}
