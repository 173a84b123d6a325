using UnityEngine;

public static class CanvasSwitcher
{
    /// <summary>
    /// Stops drawing a canvas whose last window has closed.
    /// </summary>
    public static void SwitchOffCanvas(Canvas canvas)
    {
        if (canvas != null)
            canvas.enabled = false;
    }
}
