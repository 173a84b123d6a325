// Stand-in for the Time of Day asset's sky (TOD_Sky): holds the cycle's date and time; nothing is drawn.
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
    public static TOD_Sky Instance { get { return FindObjectOfType<TOD_Sky>(); } }

    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
}

public class TOD_CycleParameters
{
    public DateTime DateTime;
}
