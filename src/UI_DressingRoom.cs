/*
 * A scene-level dressing room controller. It plays the preview character's Move or Idle state and
 * opens or closes the costume buy popup, passing it the clicked slot and colours.
 */
using UnityEngine;

public class UI_DressingRoom : MonoBehaviour
{
    public static UI_DressingRoom Instance;

    [SerializeField] CostumeBuyPopup costumeBuyPopup;
    [SerializeField] Animator charAnim;

    private void Awake()
    {
        Instance = this;
    }

    public void CharacterMoveOn()
    {
        charAnim.Play("Move");
    }

    public void CharacterMoveOff()
    {
        charAnim.Play("Idle");
    }

    public void CloseBuyPopup()
    {
        costumeBuyPopup.gameObject.SetActive(false);
    }

    public void OpenBuyPopup(CostumeSlot slot)
    {
        costumeBuyPopup.gameObject.SetActive(true);
        costumeBuyPopup.SetColor(slot.myColor);
        costumeBuyPopup.SetSlot(slot);
    }
}
