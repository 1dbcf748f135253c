/*
 * Handles the player's actions in a scene. Attacks and a charged skill damage the nearest building
 * within reach, and a timed shield blocks a building coming down. Jumps go through the child
 * Character, and sideways moves snap between three anchors. Update resets the combo one second
 * after the last hit and refills the shield cool-down. Awake reads InventoryManager's equipped
 * weapon, so that persistent object must exist first.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    // The player's height: buildings rest on its top.
    public const float HEIGHT = 1f;
    // An attack reaches a floor whose bottom is at most this far above the player's top.
    const float REACH = 5f;
    /// <summary>
    /// This upward velocity is set directly on the rigidbody, replacing any current vertical speed.
    /// </summary>
    const float JUMPSPEED = 8f;
    /// <summary>
    /// This is the horizontal distance per anchor from the centre: Left is -1.5, Middle 0 and Right
    /// 1.5.
    /// </summary>
    const float SIDESTEP = 1.5f;
    // The shield guards while held, at most SHIELDTIME seconds, then cools down.
    const float SHIELDTIME = 1f;
    const float SHIELDCOOLTIME = 3f;
    const float COMBOTIME = 1f;
    /// <summary>
    /// This many landed attacks fill the skill gauge.
    /// </summary>
    const int SKILLHITS = 10;

    public Character character;
    public Weapon myWeapon;
    public EFloorAnchor myPosAnchor = EFloorAnchor.Middle;
    /// <summary>
    /// Start sets this to 1 when any pet is owned.
    /// </summary>
    public int petBonusHeart;
    // 0 when the shield was just used, 1 when it is ready again.
    public float SHIELDCOOLTIMERATIO { get; private set; } = 1f;

    int combo;
    float lastHitTime;
    int skillHits;
    /// <summary>
    /// The shield guards until this Time.time; 0 means off.
    /// </summary>
    float shieldEndTime;

    void Awake()
    {
        Instance = this;
        character = GetComponentInChildren<Character>();
        myWeapon = new Weapon { weaponData = InventoryManager.Instance.GetWeaponData(InventoryManager.Instance.equipWeapon) };
    }

    void Start()
    {
        // Owning any pet from 1 to 10 (CAT to SLIME) grants one bonus heart spawned at the player.
        // The break keeps it to one heart however many pets are owned.
        for (int i = 1; i <= 10; i++)
        {
            if (PlayerInfo.Instance.IsHavePet((EPet)i))
            {
                petBonusHeart = 1;
                UIGameManager.Instance.HeartGenerate(transform.position);
                break;
            }
        }
    }

    void Update()
    {
        // Time.time is scaled, so while paused at timeScale 0 the combo window does not run out.
        if (combo > 0 && Time.time - lastHitTime > COMBOTIME)
        {
            combo = 0;
            UIGameManager.Instance.SetCombo(0);
        }
        // The ratio climbs from 0 to 1 by deltaTime / 3 each frame, so a full refill takes 3
        // seconds, capped at 1.
        if (SHIELDCOOLTIMERATIO < 1f)
            SHIELDCOOLTIMERATIO = Mathf.Min(1f, SHIELDCOOLTIMERATIO + Time.deltaTime / SHIELDCOOLTIME);
    }

    // 2^(Level-1); level 0 counts as 1.
    BigInteger Damage()
    {
        // For example, Level 5 gives 2^4 = 16 damage.
        return BigInteger.Pow(2, Mathf.Max(myWeapon.weaponData.Level, 1) - 1);
    }

    public void Attack()
    {
        // Only a landed hit charges the gauge, and it stops at SKILLHITS. The 10th hit fills it to
        // 1.0.
        if (HitNearBuilding(Damage(), false) && skillHits < SKILLHITS)
        {
            skillHits++;
            UIGameManager.Instance.SetSkillFillAmount((float)skillHits / SKILLHITS);
        }
    }

    public void Skill()
    {
        // A gauge that is not full short-circuits before any hit. Otherwise the skill deals ten
        // times normal damage as a critical, and a miss leaves the gauge full.
        if (skillHits < SKILLHITS || !HitNearBuilding(Damage() * 10, true))
            return;
        skillHits = 0;
        UIGameManager.Instance.SetSkillFillAmount(0);
    }

    // Hits the lowest floor of the nearest building above when it is within reach.
    bool HitNearBuilding(BigInteger damage, bool critical)
    {
        BuildingManager manager = BuildingManager.Instance;
        // The first building that IsBetterNearBuilding accepts decides the result; the loop never
        // moves on to a second candidate.
        foreach (Building building in manager.spawnBuildingList)
        {
            if (!manager.IsBetterNearBuilding(building))
                continue;
            // For example, with the player at y 0 its top is at 1, so a building bottom at 7 is 6
            // above and out of reach.
            if (building.floorList.Count == 0 || building.Bottom - (transform.position.y + HEIGHT) > REACH)
                return false;

            // The combo counts only hits that land.
            combo++;
            lastHitTime = Time.time;
            UIGameManager.Instance.SetCombo(combo);
            building.Hit(damage, critical);
            return true;
        }
        return false;
    }

    /// <summary> A building came down on the player. </summary>
    public void BuildingReached()
    {
        // While the shield time runs, a landing building does no damage.
        if (Time.time < shieldEndTime)
            return;
        UIGameManager.Instance.HitCharacter();
        UIGameManager.Instance.HitBloodScreen();
    }

    public void JumpReady()
    {
        // This squashes the character to 80% height as a crouch, but only while grounded.
        if (!character.isJump)
            character.transform.localScale = new Vector3(1f, 0.8f, 1f);
    }

    public void Jump()
    {
        // The scale is restored before the airborne check, so a release in mid-air still undoes
        // the squash.
        character.transform.localScale = Vector3.one;
        if (character.isJump)
            return;
        character.rigidbody2D.velocity = Vector2.up * JUMPSPEED;
        character.InAir();
    }

    public void Shield()
    {
        if (SHIELDCOOLTIMERATIO < 1f)
            return;
        // The cool-down starts when the shield is raised, not when it ends.
        SHIELDCOOLTIMERATIO = 0f;
        shieldEndTime = Time.time + SHIELDTIME;
        UIGameManager.Instance.ShieldCoolTimeOn();
    }

    public void ShieldOff()
    {
        // Releasing ends the guard early, but the cool-down already started keeps running.
        shieldEndTime = 0f;
    }

    public void MoveLeft()
    {
        SetAnchor((int)myPosAnchor - 1);
    }

    public void MoveRight()
    {
        SetAnchor((int)myPosAnchor + 1);
    }

    void SetAnchor(int anchor)
    {
        // The clamp keeps the anchor within Left to Right, so MoveLeft at Left stays at Left.
        myPosAnchor = (EFloorAnchor)Mathf.Clamp(anchor, (int)EFloorAnchor.Left, (int)EFloorAnchor.Right);
        Vector3 pos = transform.position;
        // For example, Right (2) minus Middle (1) is 1, giving x = 1.5, with y and z unchanged.
        transform.position = new Vector3(((int)myPosAnchor - (int)EFloorAnchor.Middle) * SIDESTEP, pos.y, pos.z);
    }
}
