using UnityEngine;

public class ZigZagMotorcycleSpawnManager : SpawnGroupInfo
{
    public bool CanShoot = false;
    public float MoveSpeed = 20f;
    public float XBound = 3f;

	override protected void Start()
    {
        // base.Start runs before the x nudge, so it only changes spawnPosition after setup.
        base.Start();

        if (name.Contains("x1") && name.Contains("_seq")) {
            // Moves x by 0.01 to one side at random for groups whose name has both "x1" and
            // "_seq".
            spawnPosition.x = spawnPosition.x + (Random.value > 0.5f ? -0.01f : 0.01f);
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
