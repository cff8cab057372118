using UnityEngine;

public class ZigZagMotorcycleSpawnManager : SpawnGroupInfo
{
    public bool CanShoot = false;
    public float MoveSpeed = 20f;
    public float XBound = 3f;

	override protected void Start()
    {
        // base.Start runs before the x nudge; the group is moved before its motorcycles read their x.
        base.Start();

        if (name.Contains("x1") && name.Contains("_seq")) {
            // Moves x by 0.01 to one side at random for groups whose name has both "x1" and
            // "_seq".
            spawnPosition.x = spawnPosition.x + (Random.value > 0.5f ? -0.01f : 0.01f);
            transform.position = spawnPosition;
        }
    }

    override protected void InitializeParam(Transform child)
    {
        base.InitializeParam(child);

        var zigZag = child.GetComponent<ZigZagMotorcycle>();
        zigZag.MoveSpeed = MoveSpeed;
        zigZag.CanShoot = CanShoot;
        zigZag.XBound = XBound;
    }
}
