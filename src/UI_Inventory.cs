/*
 * A scene-level access point exposing the inventory's weapon slot manager.
 */
using UnityEngine;

public class UI_Inventory : MonoBehaviour
{
    public static UI_Inventory Instance;

    public WeaponSlotManager weaponSlotManager;

    private void Awake()
    {
        Instance = this;
    }
}
