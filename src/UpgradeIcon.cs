/*
 * Shows one active upgrade as an icon ringed by circle sprites coloured by level, clearing the
 * ring piece by piece as its timer runs down. When the time is up it steps down a level and
 * restarts with the full time, and at level 1 it asks UI to remove it.
 */
using UnityEngine;

public class UpgradeIcon : MonoBehaviour
{
    public Color yellow;
    public Color orange;
    public Color red;

    public tk2dSprite[] circleSprites;
    public tk2dSprite iconSprite;

    private float upgradeTime;
    private float upgradeTimer;
    private int upgradeLevel;

    public UpgradeType upgradeType { get; private set; }

    public void Initialize (UpgradeType type, float upgradeTime, int upgradeLevel)
    {
        this.upgradeTime = upgradeTime;
        this.upgradeTimer = upgradeTime;
        this.upgradeLevel = upgradeLevel;
        // Level 1 is yellow, level 3 red, and any other level orange.
        Color circleColor = upgradeLevel == 1 ? yellow : orange;
        circleColor = upgradeLevel == 3 ? red : circleColor;
        
        foreach (tk2dSprite sprite in circleSprites)
        {
            sprite.color = circleColor;
        }
        iconSprite.SetSprite(iconSprite.GetSpriteIdByName(type.ToString() + "Icon"));
        iconSprite.color = circleColor;

        this.upgradeType = type;
    }

    private void Update()
    {
        if (upgradeTimer > 0)
        {
            upgradeTimer -= Time.deltaTime;

            // Each of the six sprites is cleared at a further sixth of the time: with 12 seconds,
            // at 10, 8, 6, 4, 2 and 0 seconds left, so circleSprites needs at least six entries.
            if (upgradeTimer <= upgradeTime * 10 / 12)
            {
                circleSprites[0].color = Vector4.zero;
            }

            if (upgradeTimer <= upgradeTime * 8 / 12)
            {
                circleSprites[1].color = Vector4.zero;
            }

            if (upgradeTimer <= upgradeTime * 6 / 12)
            {
                circleSprites[2].color = Vector4.zero;
            }

            if (upgradeTimer <= upgradeTime * 4 / 12)
            {
                circleSprites[3].color = Vector4.zero;
            }

            if (upgradeTimer <= upgradeTime * 2 / 12)
            {
                circleSprites[4].color = Vector4.zero;
            }

            if (upgradeTimer <= 0)
            {
                circleSprites[5].color = Vector4.zero;
            }

            if (upgradeTimer <= 0)
            {
                if (upgradeLevel > 1)
                {
                    Initialize(upgradeType, upgradeTime, upgradeLevel - 1);
                }
                else
                {
                    UI.instance.RemoveUpgradeIcon(this);
                }
            }
        }
    }
}
