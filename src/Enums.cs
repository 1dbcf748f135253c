/// <summary>
/// Enumerations shared across the game, several used as array indexes, so member order matters:
/// EWeapon indexes weapon tables and the rank string, ECostumeType the selected costumes,
/// ERewardVideo reward times and cool times.
/// </summary>
public enum EWeapon
{
    SWORD_01, SWORD_02, SWORD_03, SWORD_04, SWORD_05,
    SPEAR_01, SPEAR_02, SPEAR_03, SPEAR_04,
    AXE_01, AXE_02, AXE_03, AXE_04,
    HAMMER_01, HAMMER_02, HAMMER_03,
    SCYTHE_01
}

public enum EObjectClass { C, B, A, S }

public enum ESkill { CRITICAL_BUFF, GIGANTIC, ONEPUNCHMAN, SPELL_FLAME }

public enum EFloorAnchor { Left, Middle, Right }

public enum ECostumeType { Clothes, Head, Pants, HAT, SHIELD }

public enum EGetCostumeType { DIAMOND, ADVERTISEMENT, GOLD }

public enum ERewardVideo { FREE_DIAMOND, FREE_GOLDBOX, FREE_EXPENSIVEGOLDBOX }

public enum EStorePack { STARTER, KNIGHT, ROYAL, SUPERROYAL }

public enum EPet { NONE = 0, CAT, DOG, RABBIT, FOX, PANDA, PENGUIN, OWL, DRAGON, UNICORN, SLIME }
