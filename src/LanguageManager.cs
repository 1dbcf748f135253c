/*
 * A persistent singleton that translates text keys through a fixed in-memory table and supplies
 * the font for translated text. Keys come from EWeapon names, DataManager costume keys, EPet names
 * and UI words. An unknown key comes back unchanged, so an untranslated name still shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
    public static LanguageManager instance;

    /// <summary>
    /// Callers assign this font to their Text components, so the table's characters can be drawn.
    /// </summary>
    [SerializeField] Font font;

    // This build's strings (Chinese).
    static readonly Dictionary<string, string> table = new Dictionary<string, string>
    {
        { "main", "主页" }, { "weapon", "武器" }, { "costume", "服装" }, { "pet", "宠物" }, { "shop", "商店" },
        { "diamond", "钻石" }, { "notEnoughDiamond", "钻石不足！" }, { "notEnoughMoney", "金币不足！" },
        { "SWORD_01", "铁剑" }, { "SWORD_02", "钢剑" }, { "SWORD_03", "骑士剑" }, { "SWORD_04", "圣剑" }, { "SWORD_05", "龙剑" },
        { "SPEAR_01", "木矛" }, { "SPEAR_02", "铁矛" }, { "SPEAR_03", "长枪" }, { "SPEAR_04", "龙枪" },
        { "AXE_01", "手斧" }, { "AXE_02", "战斧" }, { "AXE_03", "巨斧" }, { "AXE_04", "魔斧" },
        { "HAMMER_01", "木锤" }, { "HAMMER_02", "战锤" }, { "HAMMER_03", "雷神锤" }, { "SCYTHE_01", "死神镰刀" },
        { "clothes_01", "基础上衣" }, { "clothes_02", "骑士铠甲" }, { "clothes_03", "皇家长袍" }, { "clothes_04", "忍者服" },
        { "head_01", "基础发型" }, { "head_02", "刺猬头" }, { "head_03", "长发" }, { "head_04", "光头" },
        { "pants_01", "基础裤子" }, { "pants_02", "骑士护腿" }, { "pants_03", "皇家长裤" }, { "pants_04", "忍者裤" },
        { "hat_01", "无帽子" }, { "hat_02", "草帽" }, { "hat_03", "王冠" }, { "hat_04", "头盔" },
        { "shield_01", "木盾" }, { "shield_02", "铁盾" }, { "shield_03", "金盾" }, { "shield_04", "龙盾" },
        { "CAT", "猫咪" }, { "DOG", "小狗" }, { "RABBIT", "兔子" }, { "FOX", "狐狸" }, { "PANDA", "熊猫" },
        { "PENGUIN", "企鹅" }, { "OWL", "猫头鹰" }, { "DRAGON", "小龙" }, { "UNICORN", "独角兽" }, { "SLIME", "史莱姆" },
    };

    /// <summary>
    /// A later copy destroys itself, so the static table is served by one surviving instance across
    /// scenes.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public string translate(string key)
    {
        string value;
        // TryGetValue avoids KeyNotFoundException. For example, "SWORD_01" returns its entry,
        // while "NONE", which has no entry, returns "NONE".
        return table.TryGetValue(key, out value) ? value : key;
    }

    public Font getLanguageFont()
    {
        return font;
    }
}
