/*
 * Wraps an animated UI panel: IsOpen and GetPresent are Animator bools, GetSkin is a trigger, and
 * every frame the CanvasGroup takes input only while the base layer is not in its Idle state.
 * Awake zeroes the RectTransform offsets so the panel fills its anchors.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    private Animator _animator;
    private CanvasGroup _canvasGroup;

    public bool isOpen
    {
        get { return _animator.GetBool("IsOpen"); }
        set { _animator.SetBool("IsOpen", value); }
    }

    public bool getPresent
    {
        get { return _animator.GetBool("GetPresent"); }
        set { _animator.SetBool("GetPresent", value); }
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _canvasGroup = GetComponent<CanvasGroup>();

        var rectTransform = GetComponent<RectTransform>();
        rectTransform.offsetMin = rectTransform.offsetMax = new Vector2(0, 0);
    }

    void Update()
    {
        var stateInfo = _animator.GetCurrentAnimatorStateInfo(0);

        // Idle disables both interaction and raycast blocking, so clicks pass through to what lies
        // underneath.
        if (stateInfo.IsName("Idle"))
        {
            _canvasGroup.interactable = _canvasGroup.blocksRaycasts = false;
        }
        else
        {
            _canvasGroup.interactable = _canvasGroup.blocksRaycasts = true;
        }
    }

    public void GetSkinAnim()
    {
        _animator.SetTrigger("GetSkin");
    }
}
