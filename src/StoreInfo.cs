using System;

/// <summary>
/// What the store popup shows for one offer.
/// </summary>
[Serializable]
public class StoreInfo
{
    public string title;
    public string price;
}
