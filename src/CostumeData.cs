/*
 * A serializable costume record holding the lookup key, display name, price, icon and how it is
 * obtained, with one empty subclass for each costume slot type.
 */
using System;
using UnityEngine;

[Serializable]
public class CostumeData
{
    public string key;
    public string name;
    /// <summary>
    /// The price is read by the way the costume is obtained: for ad costumes it is the number of
    /// views, compared in PlayerInfo.ShowCostumeAD.
    /// </summary>
    public int price;
    public Sprite icon;
    public EGetCostumeType type;
}

[Serializable] public class CostumeClothesData : CostumeData { }
[Serializable] public class CostumeHeadData : CostumeData { }
[Serializable] public class CostumePantsData : CostumeData { }
[Serializable] public class CostumeHatData : CostumeData { }
[Serializable] public class CostumeShieldData : CostumeData { }
