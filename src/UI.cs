/*
 * Drives the menu and HUD on a single instance: the start and restart buttons begin rounds through
 * StageController, other components set the score and daily-objective texts, and a row of upgrade
 * icons follows the pickups. ShowRestartUI resets the stage before it shows the restart button and
 * the customization picker. The left and right buttons cycle the character skin, previewing every
 * skin but storing only one the player has unlocked through completed daily objectives.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 618

public class UI : MonoBehaviour
{
    public tk2dButton startButton;
    public tk2dButton restartButton;

    public GameObject endGameUI;
    public GameObject doUI;
    public SpriteText text;
    public SpriteText doDescText;
    public PulsateSpriteScript restartButtonPulsateSpriteScript;
    public GameObject upgradeIconPrefab;
    public Transform upgradeIconPostiion;
    private List<UpgradeIcon> upgradeIcons;

    public static UI instance;

    public tk2dButton leftCustomization;
    public tk2dButton rightCustomization;
    public SpriteText customizationText;

    /// <summary>
    /// Negative, so each new icon is placed further left of upgradeIconPostiion.
    /// </summary>
    private float distanceBetweenIcons = -1.5f;

    private int currentSelection;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The restart button stays hidden until ShowRestartUI.
    /// </summary>
    void Start()
    {
        startButton.ButtonDownEvent += HandleStartButton;
        restartButton.ButtonDownEvent += HandleRestartButton;
        restartButton.gameObject.SetActive(false);

        HideEndGameUI();
        ShowStartUI();

        upgradeIcons = new List<UpgradeIcon>();

        leftCustomization.ButtonPressedEvent += HandleLeftCust;
        rightCustomization.ButtonPressedEvent += HandleRightCust;
    }

    void Update()
    {

    }

    public void ShowStartUI()
    {
        startButton.gameObject.SetActive(true);
    }
    
    private void HandleStartButton(tk2dButton sender)
    {
        startButton.gameObject.SetActive(false);
        StageController.instance.StartRound();
    }

    /// <summary>
    /// ResetRound runs first so the stage is ready when restart is pressed; the picker starts at
    /// the last stored customization.
    /// </summary>
    public void ShowRestartUI()
    {
        StageController.instance.ResetRound();
        restartButton.gameObject.SetActive(true);
        restartButtonPulsateSpriteScript.StartPulsateIcon();

        currentSelection = StageController.instance.lastSelectedCustomization;
        SetCustomizationUI();
    }

    private void HandleRightCust(tk2dButton sender)
    {
        currentSelection++;
        SetCustomizationUI();
    }

    private void HandleLeftCust(tk2dButton sender)
    {
        currentSelection--;
        SetCustomizationUI();
    }

    /// <summary>
    /// Wraps below zero to 3 and at or past totalCustomizations to 0, previews the skin, then
    /// checks the unlock count: with 7 dailies done, selection 2 needs 15 and shows 7/15. Only an
    /// unlocked selection is stored in lastSelectedCustomization.
    /// </summary>
    private void SetCustomizationUI()
    {
        if (currentSelection < 0)
            currentSelection = 3;
        if (currentSelection >= StageController.instance.totalCustomizations)
            currentSelection = 0;
        
        Character.instance.SetSprite(currentSelection);

        int needDo;
        if (currentSelection == 1)
        {
            needDo = 1;
        }
        else if (currentSelection == 2)
        {
            needDo = 15;
        }
        else if (currentSelection == 3)
        {
            needDo = 30;
        }
        else
        {
            needDo = 0;
        }

        bool canUnlock = StageController.instance.dailyObjectivesCompleted >= needDo;
        if (canUnlock)
        {
            StageController.instance.lastSelectedCustomization = currentSelection;
            customizationText.Text = "Unlocked";
        }
        else
        {
            customizationText.Text = StageController.instance.dailyObjectivesCompleted + "/" + needDo + " Daily Objectives to Unlock";
        }
    }
    
    public void ShowEndGameUI()
    {
        endGameUI.SetActive(true);
    }

    public void HideEndGameUI()
    {
        endGameUI.SetActive(false);
    }

    public void ShowDOUI()
    {
        doUI.SetActive(true);
    }

    public void HideDOUI()
    {
        doUI.SetActive(false);
    }

    /// <summary>
    /// Applies the stored customization, so a locked skin left on show in the picker is replaced by
    /// the last unlocked one.
    /// </summary>
    private void HandleRestartButton(tk2dButton sender)
    {
        restartButton.gameObject.SetActive(false);

        // restart game
        Character.instance.SetSprite(StageController.instance.lastSelectedCustomization);
        StageController.instance.StartRound();
    }

    public void SetScoreText(int score)
    {
        text.Text = string.Empty + score;
    }

    public void SetDailyObjectiveText(string text)
    {
        doDescText.Text = text;
    }

    /// <summary>
    /// One icon per upgrade type: a repeat pickup re-initializes the existing icon with the new
    /// level and time, while a new type is placed 1.5 units further left per existing icon, so the
    /// third sits 3 units left of the base.
    /// </summary>
    public void ReportUpgradePickUp(UpgradeType upgradeType, int level, float upgradeTime)
    {
        UpgradeIcon targetUpgradeIcon = null;
        foreach (UpgradeIcon upgradeIcon in upgradeIcons)
        {
            if (upgradeIcon.upgradeType == upgradeType)
            {
                targetUpgradeIcon = upgradeIcon;
                break;
            }
        }

        if (targetUpgradeIcon == null)
        {
            GameObject newGO = Instantiate(upgradeIconPrefab, upgradeIconPostiion.position + upgradeIcons.Count * distanceBetweenIcons * Vector3.right, Quaternion.identity) as GameObject;
            targetUpgradeIcon = newGO.GetComponent<UpgradeIcon>();
            upgradeIcons.Add(targetUpgradeIcon);
        }

        targetUpgradeIcon.Initialize(upgradeType, upgradeTime, level);
    }

    /// <summary>
    /// Icons to the left of the removed one move right by one spacing to close the gap.
    /// </summary>
    public void RemoveUpgradeIcon(UpgradeIcon upgradeIcon)
    {
        float removedXPos = upgradeIcon.gameObject.transform.position.x;
        upgradeIcons.Remove(upgradeIcon);
        Destroy(upgradeIcon.gameObject);

        foreach (UpgradeIcon icon in upgradeIcons)
        {
            if (icon.gameObject.transform.position.x < removedXPos)
            {
                icon.gameObject.transform.position += -distanceBetweenIcons * Vector3.right;
            }
        }
    }

    /// <summary>
    /// Destroys the icons from the end, then empties the list.
    /// </summary>
    public void ClearAllUpgradeIcon()
    {
        for (int i = upgradeIcons.Count - 1; i >= 0; --i )
        {
            Destroy(upgradeIcons[i].gameObject);
        }

        upgradeIcons.Clear();
    }
}
