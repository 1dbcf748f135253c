/*
 * Each late update sets the camera to the player's height plus an offset, keeping x and z, unless
 * isPause is set; the latest instance becomes Instance.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow Instance;

    // The camera stays this far above the player's feet.
    const float OFFSETY = 3f;

    public bool isPause;

    void Awake()
    {
        Instance = this;
    }

    void LateUpdate()
    {
        if (isPause)
            return;
        Vector3 pos = transform.position;
        transform.position = new Vector3(pos.x, PlayerController.Instance.transform.position.y + OFFSETY, pos.z);
    }
}
