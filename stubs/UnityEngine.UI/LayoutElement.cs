// Stand-in for Unity UI's LayoutElement: layout is not computed here, so it only keeps ignoreLayout.
namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        public bool ignoreLayout;

        public void CalculateLayoutInputHorizontal() { }
    }
}
