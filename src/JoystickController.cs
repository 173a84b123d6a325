using UnityEngine;

/// <summary>
/// The on-screen controls of the game; in build mode taps on the world go to the build script.
/// </summary>
public class JoystickController : MonoBehaviour
{
    public bool isBuild;
    public BuildScript buildScript;

    /// <summary>
    /// The build button.
    /// </summary>
    public void SetBuildOn()
    {
        isBuild = true;
        buildScript.gameObject.SetActive(true);
    }

    public void SetBuildOff()
    {
        isBuild = false;
        buildScript.gameObject.SetActive(false);
    }
}
