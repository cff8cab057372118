/*
 * Base component for spawn group prefabs. It holds the level range and spawn position read by
 * SpawnController, plus enemy settings. On Start it calls InitializeParam for each direct child,
 * which subclasses extend by calling base first and then setting their own component. The whole
 * group destroys itself 30 s later.
 */
using UnityEngine;

public class SpawnGroupInfo : MonoBehaviour{
	public SpawnGroupType groupType;
	public bool AimAtPlayer = false;
	
	/// <summary>
	/// minLevel and maxLevel are both inclusive. The group is only eligible for levels from
	/// minLevel to maxLevel.
	/// </summary>
	public int minLevel=1;
	public int maxLevel=1;
	public float weight=1.0f;
	
	public Vector3 spawnPosition = new Vector3(0,12.5f,-1);
	
	// Params for individual enemies
	public float MaxHP = 1f;
	public float FiringInterval = 1f;
	public float BulletSpeed = 4f;
    public Vector2 FiringDirection = new Vector2(0f, -1f);

    virtual protected void Start()
	{
		foreach (Transform child in transform) {
        	InitializeParam(child);
		}
        // The group object and all its children are removed after 30 s, whether or not the enemies
        // are still alive.
        Invoke ("AutoDestroyThis", 30f);
	}
	
	virtual protected void InitializeParam(Transform child)
	{
		// Every direct child must carry an Enemy component. Otherwise GetComponent returns null
		// and the assignments below throw.
		var enemy = child.GetComponent<Enemy>();
		enemy.MaxHP = MaxHP;
		enemy.FiringInterval = FiringInterval;
		enemy.BulletSpeed = BulletSpeed;
		enemy.FiringDirection = FiringDirection;
		enemy.AimAtPlayer = AimAtPlayer;
	}
	
	private void AutoDestroyThis()
    {
        Destroy (gameObject);
    }
	
}
