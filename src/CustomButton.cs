/*
 * Touch button that tints or swaps its image while pressed and can switch into a slide mode, where
 * dragging the press upward triggers a separate action. A press records its pointer id, applies
 * the pressed look and fires onDownEvent at the end of the frame. In slide mode, drags move the
 * slide bar vertically. The release fires either onSlideEvent or onUpEvent depending on how far
 * the bar travelled, and Reset then restores the look, frees the pointer and animates the bar
 * back. SlideOn and SlideOff toggle slide mode and its visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

using UnityEngine.EventSystems;

using DG.Tweening;

/// <summary>
/// Chooses how the pressed state is shown: Color tints and Sprite swaps the sprite, while Image has
/// no case in the press and release switches, so its look does not change.
/// </summary>
public enum ButtonType
{
    Color,
    Sprite,
    Image
}

public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler

{
    public Image targetImage;

    public Image targetSlideImage;

    public Image swipeImage;

    public Image glowImage;

    public ButtonType type;

    public bool isButtonBlock;

    public bool isMultiTouchActive;

    public Color onDownColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    public Color onUpColor = Color.white;

    public Sprite onDownSprite;

    public Sprite onUpSprite;





    public bool isSlideSkill;

    [SerializeField] private RectTransform slideRectransform;

    [SerializeField]

    private UnityEvent onDownEvent;

    [SerializeField]

    private UnityEvent onUpEvent;

    [SerializeField]

    private UnityEvent onSlideEvent;


    private Vector3 startPos;
    private RectTransform myRectTransform;
    private Canvas myCanvas;

    public GameObject slideArrowImage;






    /// <summary>
    /// -99 means no pointer holds the button; any other value is the id of the pointer that pressed
    /// it.
    /// </summary>
    private int pointerId = -99;
    void Awake()

    {
        if (targetImage == null)

        {
            targetImage = GetComponent<Image>();
        }

        myRectTransform = transform as RectTransform;
        startPos = myRectTransform.anchoredPosition3D;
        myCanvas = GetComponentInParent<Canvas>();

        myOriginalSprite = targetImage.sprite;
    }

    void Start()
    {
        SlideOff();
    }

    public void OnPointerDown(PointerEventData eventData)

    {
        // Without multi-touch, a second press is ignored while another pointer still holds the
        // button.
        if (!isMultiTouchActive && pointerId != -99)
            return;

        if (isButtonBlock)

            return;



        // The down event waits for the end of the frame, so it fires after the pressed look and
        // pointer id below have been applied.
        StartCoroutine(OnPointerDownInvokeCorou());

        pointerId = eventData.pointerId;

        switch (type)

        {
            case ButtonType.Color:

                targetImage.color = onDownColor;
                if (targetSlideImage)
                    targetSlideImage.color = onDownColor;
                break;

            case ButtonType.Sprite:

                targetImage.sprite = onDownSprite;

                break;
        }

        if (slideRectransform != null)
        {
            // A bar still above 250, for example during the raised hold of Reset's animation,
            // snaps back to zero on a new press.
            if (slideRectransform.anchoredPosition3D.y > 250)
            {
                slideRectransform.anchoredPosition3D = Vector3.zero;
            }
        }
    }

    IEnumerator OnPointerDownInvokeCorou()

    {
        yield return new WaitForEndOfFrame();

        onDownEvent.Invoke();
    }

    public void OnDrag(PointerEventData eventData)

    {
        // Only the owning pointer may drag unless multi-touch is on and the button is not blocked.
        if ((!isMultiTouchActive || isButtonBlock) && pointerId != eventData.pointerId)
            return;

        if (isSlideSkill == false)
            return;



        // Only y follows the pointer, taken in the button's local space and clamped to 0..356; a
        // pointer at local y 400 puts the bar at 356, and one below the button puts it at 0.
        Vector2 targetPos = slideRectransform.anchoredPosition;
        targetPos.y = GetLocalAnchoredPos(eventData.position).y;

        targetPos.y = Mathf.Clamp(targetPos.y, 0, 356);

        slideRectransform.anchoredPosition = targetPos;
    }

    public void OnPointerUp(PointerEventData eventData)

    {
        // A blocked button rejected the press, so only the owning pointer's release counts then.
        if ((!isMultiTouchActive || isButtonBlock) && pointerId != eventData.pointerId)
            return;

        if (isSlideSkill)
        {
            // The bar counts as a slide only if released above 180: released at 200 only
            // onSlideEvent fires, and at 150 only onUpEvent fires.
            if (slideRectransform.anchoredPosition3D.y > 180)
            {
                onSlideEvent.Invoke();
            }
            else
            {
                onUpEvent.Invoke();
            }
        }
        else
        {
            onUpEvent.Invoke();
        }

        Reset();
    }

    /// <summary>
    /// Disabling mid-press clears the held pointer, so a re-enabled button does not go on rejecting
    /// presses.
    /// </summary>
    private void OnDisable()
    {
        Reset();
    }
    private void Reset()
    {
        pointerId = -99;

        switch (type)

        {
            case ButtonType.Color:

                targetImage.color = onUpColor;
                if (targetSlideImage)
                    targetSlideImage.color = onUpColor;
                break;

            case ButtonType.Sprite:

                targetImage.sprite = onUpSprite;

                break;
        }


        if (slideRectransform != null)
        {
            // Above 250 the bar rises to the 356 top and grows to scale 1.15 over 0.15 seconds,
            // holds for 0.4 seconds, then returns to 0 and scale 1 over 0.15 seconds. Lower bars
            // drop to 0 over 0.2 seconds. SetUpdate(true) keeps these tweens on unscaled time.
            if (slideRectransform.anchoredPosition3D.y > 250)
            {
                slideRectransform.DOAnchorPosY(356, 0.15f).SetUpdate(true).OnComplete(() =>
                {
                    slideRectransform.DOAnchorPosY(0, 0.15f).SetUpdate(true).SetDelay(0.4f);
                });
                slideRectransform.DOScale(1.15f, 0.15f).SetUpdate(true).OnComplete(() =>
                {
                    slideRectransform.DOScale(1f, 0.15f).SetUpdate(true).SetDelay(0.4f);
                });
            }
            else
            {
                slideRectransform.DOAnchorPosY(0, 0.2f).SetUpdate(true);
            }
        }
    }

    [SerializeField] private Sprite slideImageSprite;
    public void SetSlideSprite(Sprite sprite)
    {
        slideImageSprite = sprite;

        targetSlideImage.sprite = slideImageSprite;
    }

    private Vector2 GetLocalAnchoredPos(Vector2 screenPos)
    {
        Vector2 localPoint;
        // Overlay canvases pass a null camera for the conversion; if the point cannot be mapped
        // the method returns zero, which puts the bar at the bottom.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(myRectTransform, screenPos, myCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : myCanvas.worldCamera, out localPoint))
        {
            return localPoint;
        }
        return Vector2.zero;
    }

    Sprite myOriginalSprite;

    /// <summary>
    /// Slide mode hides the main image and makes the glow fully opaque; SlideOff reverses both.
    /// </summary>
    public void SlideOn()
    {
        isSlideSkill = true;

        if (slideArrowImage)
        {
            slideArrowImage.SetActive(true);
        }
        ButtonSpriteSlide();

        if (glowImage)
        {
            var temp = glowImage.color;
            temp.a = 1;
            glowImage.color = temp;
        }
    }

    public void SlideOff()
    {
        isSlideSkill = false;

        if (slideArrowImage)
        {
            slideArrowImage.SetActive(false);
        }

        if (glowImage)
        {
            var temp = glowImage.color;
            temp.a = 0;
            glowImage.color = temp;
        }

        ButtonSpriteOriginal();
    }

    public void ButtonSpriteOriginal()
    {
        this.targetImage.gameObject.SetActive(true);
    }

    public void ButtonSpriteSlide()
    {
        this.targetImage.gameObject.SetActive(false);
    }

    public void SetSlideBarSprite(Sprite sprite)
    {
        if (swipeImage != null)
        {
            swipeImage.sprite = sprite;
        }
    }

    /// <summary>
    /// Each image keeps its current alpha and takes only the new RGB, so the glow visibility set by
    /// SlideOn or SlideOff survives a colour change.
    /// </summary>
    public void SetSlideColor(Color color)
    {
        Color tempColor = color;
        if (swipeImage != null)
        {
            tempColor.a = swipeImage.color.a;
            swipeImage.color = tempColor;
        }

        if (glowImage != null)
        {
            tempColor.a = glowImage.color.a;
            glowImage.color = tempColor;
        }
    }

    public void SlideFillAmount(float ratio)
    {
        targetSlideImage.fillAmount = ratio;
    }
}
