/*
 * A transient text popup that shows the given text in the language font and destroys itself after
 * 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    [SerializeField] Text messageText;

    public void SetText(string text)
    {
        messageText.font = LanguageManager.instance.getLanguageFont();
        messageText.text = text;
        Destroy(gameObject, 1.5f);
    }
}
