/*
 * Makes a pickup that takes its type from UpgradeController when it starts, destroying itself at
 * once if no type is available. It then drifts down the screen until it is collected, passes the
 * bottom, or the round ends.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour
{
    public UpgradeType upgradeType;
    public tk2dSpriteAnimator spriteAnimator;
    public AudioClip collectSound;

    private float speed = -4;


	private void Awake ()
	{

	}

    private void Start()
    {

		upgradeType = UpgradeController.instance.DetermineUpgradeType();
		
		if (upgradeType == UpgradeType.none)
		{
			DestroyThis(false);
		}

        else
		{
			spriteAnimator.Play(upgradeType.ToString() );
		}
    }

    private void Update()
    {
        // Speed is negative, so the pickup falls; past an x of 4 on either side it also moves back
        // toward the centre.
        Vector3 direction = Vector3.up;
        if (this.transform.position.x > 4)
        {
            direction += Vector3.right;
        }
        else if (this.transform.position.x < - 4)
        {
            direction += Vector3.left;
        }
        this.transform.position += speed * Time.deltaTime * direction;

        if (transform.position.y < -15f || !StageController.instance.IsPlaying)
        {
            DestroyThis(false);
        }
    }

    public void DestroyThis(bool isCollect)
    {
        if (isCollect)
        {
            SoundController.instance.PlaySound(collectSound, null, 0.3f);
        }

        Destroy(this.gameObject);
    }
}
