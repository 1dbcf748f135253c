using System.Collections;
using UnityEngine;

public class Character : MonoBehaviour
{
    public bool isJump;
    public Rigidbody2D rigidbody2D;
    public BoxCollider2D collider2D;
    // Cap on the falling speed.
    public float limitVelocity = 30f;

    void Awake()
    {
        rigidbody2D = GetComponentInParent<Rigidbody2D>();
        collider2D = GetComponent<BoxCollider2D>();
    }

    // Caps the fall and, when falling onto the ground, stops there and lands. Positions and
    // velocities set from outside (game start, stage change) are left alone otherwise.
    void Update()
    {
        Vector2 v = rigidbody2D.velocity;
        if (v.y < -limitVelocity)
            rigidbody2D.velocity = v = new Vector2(v.x, -limitVelocity);

        Transform body = rigidbody2D.transform;
        if (v.y <= 0f && body.position.y <= Building.FLOORHEIGHT)
        {
            body.position = new Vector3(body.position.x, Building.FLOORHEIGHT, body.position.z);
            rigidbody2D.velocity = Vector2.zero;
            isJump = false;
        }
    }

    /// <summary> Marks the character airborne until it lands. </summary>
    public void InAir()
    {
        isJump = true;
    }

    /// <summary> Game clear: hops on the spot. </summary>
    public void CharacterDance()
    {
        StartCoroutine(Dance());
    }

    IEnumerator Dance()
    {
        while (true)
        {
            if (!isJump)
            {
                rigidbody2D.velocity = Vector2.up * 5f;
                InAir();
            }
            yield return new WaitForSeconds(0.6f);
        }
    }
}
