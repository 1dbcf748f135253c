/*
 * Button driven by polling raw touches each frame instead of UI pointer events: a touch that
 * begins over this object's 2D collider presses it, and the end of that same finger releases it. A
 * press records the finger id, fires onDownEvent and applies the pressed tint or sprite. A release
 * clears the id, fires onUpEvent and restores the released look. No touch is processed while the
 * game manager's touch block is set.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Events;

using UnityEngine.EventSystems;

using DG.Tweening;

public class CustomButtonCollider2d : MonoBehaviour
{
    private Camera uiCamera;

    [HideInInspector] public Collider2D collider2D;

    public Image targetImage;

    public ButtonType type;

    public bool isButtonBlock;

    public bool isMultiTouchActive;

    public Color onDownColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    public Color onUpColor = Color.white;

    public Sprite onDownSprite;

    public Sprite onUpSprite;

    [SerializeField]

    private UnityEvent onDownEvent;

    [SerializeField]

    private UnityEvent onUpEvent;

    void Awake()

    {
        if (targetImage == null)

        {
            targetImage = GetComponent<Image>();
        }

        // The camera is searched from this object upward, and every touch ray is cast from it.
        uiCamera = GetComponentInParent<Camera>();
        collider2D = GetComponent<Collider2D>();
    }

    /// <summary>
    /// -99 marks "no touch held"; any other value is the fingerId of the touch that pressed the
    /// button.
    /// </summary>
    private int pointerId = -99;

    /// <summary>
    /// Restores the released look.
    /// </summary>
    void Reset()

    {
        switch (type)

        {
            case ButtonType.Color:

                targetImage.color = onUpColor;
                break;

            case ButtonType.Sprite:

                targetImage.sprite = onUpSprite;

                break;
        }
    }



    void Update()
    {
        if (UIGameManager.Instance.isTouchBlock)
            return;

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                Ray ray = uiCamera.ScreenPointToRay(Input.GetTouch(i).position);
                // The ray's origin and direction feed a 2D raycast of length 100 against the UI
                // layer only. Just the first collider hit counts, so another UI collider in front
                // of this one keeps it from being pressed.
                RaycastHit2D hit2D = Physics2D.Raycast(ray.origin, ray.direction, 100, LayerMask.GetMask("UI"));

                if (hit2D.collider != null)
                {
                    // A blocked button ignores the touch entirely and leaves pointerId unchanged.
                    if (hit2D.collider == collider2D && !isButtonBlock)
                    {
                        pointerId = touch.fingerId;
                        onDownEvent.Invoke();

                        switch (type)
                        {
                            case ButtonType.Color:

                                targetImage.color = onDownColor;
                                break;

                            case ButtonType.Sprite:

                                targetImage.sprite = onDownSprite;

                                break;
                        }
                    }
                }

            }
            else if (Input.GetTouch(i).phase == TouchPhase.Ended && touch.fingerId == pointerId)
            {
                // Only the touch that pressed this button releases it.
                pointerId = -99;
                onUpEvent.Invoke();
                Reset();
            }
        }
    }

}
