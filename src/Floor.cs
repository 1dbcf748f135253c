using UnityEngine;

public class Floor : MonoBehaviour
{
    // HP multiplier: 1 for normal floors, more for a boss.
    [SerializeField]
    int hpRate = 1;
    [SerializeField]
    bool isBonusBox;
    // Paid when the floor breaks: coins, or diamonds for a bonus box.
    [SerializeField]
    int coin = 10;
    [SerializeField]
    int diamond = 10;

    public BigInteger nowHp;
    public BigInteger maxHp;

    // Set in Awake, which runs at once on Instantiate, so a SetHp right after a spawn (the revive)
    // is not overwritten.
    void Awake()
    {
        maxHp = BuildingManager.Instance.BUILDINGHP * hpRate;
        nowHp = maxHp;
    }

    public void SetHp(BigInteger now, BigInteger max)
    {
        nowHp = now;
        maxHp = max;
    }

    /// <summary> Takes the damage and shows it; true when the floor breaks (score and reward paid). </summary>
    public bool Hit(BigInteger damage, bool critical)
    {
        UIGameManager ui = UIGameManager.Instance;
        nowHp = BigInteger.Max(nowHp - damage, 0);
        if (critical)
            ui.CriticalDamageUI(transform.position, damage);
        else
            ui.DamageUI(transform.position, damage);
        ui.FloorSetActive(true);
        ui.FloorHp(nowHp, maxHp);
        if (nowHp > 0)
            return false;

        GameManager.Instance.AddScore(10);
        if (isBonusBox)
        {
            ui.GetDiamond(diamond);
            PlayerInfo.Instance.AddDiamond(diamond);
        }
        else
        {
            ui.GetCoin(coin);
            PlayerInfo.Instance.AddCoin(coin);
        }
        return true;
    }
}
