/*
 * A per-stage spawner. On Start it registers itself as BuildingManager's current stage. Each Spawn
 * method instantiates its inspector-set prefab 16 units above the player and hands the new
 * Building to BuildingManager.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour
{
    const float spawnHeight = 16f;

    [SerializeField]
    GameObject firstNormal;
    [SerializeField]
    GameObject firstSpecial;
    [SerializeField]
    GameObject secondNormal;
    [SerializeField]
    GameObject secondSpecial;
    [SerializeField]
    GameObject thirdNormal;
    [SerializeField]
    GameObject thirdSpecial;
    [SerializeField]
    GameObject boss;

    void Start()
    {
        BuildingManager.Instance.selectStageInfo = this;
    }

    public void SpawnFirstNormal() { Spawn(firstNormal); }
    public void SpawnFirstSpecial() { Spawn(firstSpecial); }
    public void SpawnSecondNormal() { Spawn(secondNormal); }
    public void SpawnSecondSpecial() { Spawn(secondSpecial); }
    public void SpawnThirdNormal() { Spawn(thirdNormal); }
    public void SpawnThirdSpecial() { Spawn(thirdSpecial); }
    public void SpawnBoss() { Spawn(boss); }

    void Spawn(GameObject src)
    {
        // The position is taken from the player at spawn time, so the building drops in line with
        // the player's current anchor x.
        GameObject block = Instantiate(src, PlayerController.Instance.transform.position + Vector3.up * spawnHeight, Quaternion.identity);
        // GetComponent returns null when the prefab root has no Building.
        BuildingManager.Instance.AddBuilding(block.GetComponent<Building>());
    }
}
