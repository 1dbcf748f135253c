using System.Collections.Generic;
using UnityEngine;

public class Building : MonoBehaviour
{
    // Height of the ground the player stands on.
    public const float FLOORHEIGHT = -3;
    // Units per second.
    const float FALLSPEED = 3f;
    // How far a building goes back up after it reaches the player.
    const float PUSHBACK = 4f;

    // The Floor components among the children, lowest first.
    public List<Floor> floorList;

    // The bottom of the lowest floor left.
    public float Bottom { get { return floorList[0].transform.position.y; } }

    void Awake()
    {
        floorList = new List<Floor>(GetComponentsInChildren<Floor>());
        floorList.Sort((a, b) => a.transform.position.y.CompareTo(b.transform.position.y));
    }

    // Falls on scaled time until it rests on the player's top; a player on the ground is hit
    // (unless shielded) and the building goes back up; a jumping player is stopped.
    void Update()
    {
        if (floorList.Count == 0 || GameManager.Instance.isGameOver)
            return;

        PlayerController player = PlayerController.Instance;
        float top = player.transform.position.y + PlayerController.HEIGHT;
        float bottom = Bottom - FALLSPEED * Time.deltaTime;
        if (bottom <= top)
        {
            bottom = top;
            if (player.character.isJump)
            {
                Vector2 v = player.character.rigidbody2D.velocity;
                player.character.rigidbody2D.velocity = new Vector2(v.x, Mathf.Min(v.y, 0f));
            }
            else
            {
                player.BuildingReached();
                bottom += PUSHBACK;
            }
        }
        transform.position += Vector3.up * (bottom - Bottom);
    }

    /// <summary> Hits the lowest floor; a broken floor goes, and the building with its last one. </summary>
    public void Hit(BigInteger damage, bool critical)
    {
        Floor floor = floorList[0];
        if (!floor.Hit(damage, critical))
            return;

        floorList.RemoveAt(0);
        Destroy(floor.gameObject);
        if (floorList.Count > 0)
            return;

        BuildingManager.Instance.RemoveBuilding(this);
        Destroy(gameObject);
    }
}
