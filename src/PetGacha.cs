using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pet window: opening it draws one pet the player does not own yet; UI_Store waits for Close.
/// </summary>
public class PetGacha : MonoBehaviour
{
    [SerializeField] Text petNameText;

    private void OnEnable()
    {
        List<EPet> missingPets = new List<EPet>();
        for (int i = 1; i < 11; i++)
        {
            if (PlayerInfo.Instance.IsHavePet((EPet)i) == false)
            {
                missingPets.Add((EPet)i);
            }
        }

        EPet pet = missingPets[Random.Range(0, missingPets.Count)];
        PlayerInfo.Instance.AddPet(pet);
        petNameText.text = LanguageManager.instance.translate(pet.ToString());
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
