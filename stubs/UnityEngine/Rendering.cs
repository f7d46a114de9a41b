// Stand-in for UnityEngine.Rendering.SortingGroup (Unity's 2D sorting module): it holds the
// sorting order the game reads and writes; nothing is drawn, so nothing is sorted.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        int m_SortingOrder;

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }
}
