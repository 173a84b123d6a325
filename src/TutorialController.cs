using UnityEngine;

/// <summary>
/// The first-game tutorial: one hint object per step, shown while the tutorial is active.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public enum TutorialSteps { Ground, Inventory, DinoInventory, Tame, Close }

    public static TutorialController instance;

    public GameObject bntbuild;
    public GameObject[] stepHints = new GameObject[0];
    public TutorialSteps TutorialStep = TutorialSteps.Close;
    public bool IsActive;

    void Awake()
    {
        instance = this;
    }

    public void StartTutorial()
    {
        SetStep(TutorialSteps.Ground);
    }

    /// <summary>
    /// Close ends the tutorial.
    /// </summary>
    public void SetStep(TutorialSteps step)
    {
        TutorialStep = step;
        IsActive = step != TutorialSteps.Close;
        for (int i = 0; i < stepHints.Length; i++)
        {
            stepHints[i].SetActive(IsActive && i == (int)step);
        }
    }
}
