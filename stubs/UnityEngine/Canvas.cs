// Stand-in for Unity's Canvas: the component at the root of a UI tree; it holds nothing here.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }
}
