/*
 * Singleton for the end-of-round screen: writes the current and high scores as plain numbers and
 * sets the tip text, switching the tip sprite to the congratulations image when the daily
 * objective was completed.
 */
using UnityEngine;

public class EndGameUI : MonoBehaviour
{
    #region Singleton
    public static EndGameUI instance { get; private set; }

    void Awake()
    {
        instance = this;
    }
    #endregion

    public SpriteText currentScore;
    public SpriteText hiScore;

    public SpriteText tipText;
    public tk2dSprite tipSprite;

    public void SetCurrentScore(int score)
    {
        currentScore.Text = "" + score;
    }

    public void SetHiScore(int score)
    {
        hiScore.Text = "" + score;
    }

    public void SetTipText(string text, bool completedDaily = false)
    {
        tipText.Text = text;
        if(completedDaily)
            tipSprite.SetSprite("Kitty_congrats");
        else
            tipSprite.SetSprite("Kitty_tip");
    }
}
