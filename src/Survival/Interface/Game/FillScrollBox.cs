using System.Collections.Generic;
using UnityEngine;

namespace Survival.Interface.Game
{
    /// <summary>
    /// A scroll list whose rows are copies of a template row under content: FillItems makes sure
    /// itemCountAll rows exist and are shown; the rows past it are hidden. The first itemCountFill
    /// rows are the ones the subclass fills.
    /// </summary>
    public class FillScrollBox : MonoBehaviour
    {
        public GameObject template;
        public RectTransform content;
        public int itemCountAll;
        public int itemCountFill;

        protected List<GameObject> childObject = new List<GameObject>();

        public void FillItems()
        {
            while (childObject.Count < itemCountAll)
            {
                GameObject row = Instantiate(template, content);
                row.name = template.name + "_" + childObject.Count;
                childObject.Add(row);
            }

            for (int i = 0; i < childObject.Count; i++)
            {
                childObject[i].SetActive(i < itemCountAll);
            }
        }
    }
}
