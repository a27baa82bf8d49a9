// Stand-in for the dynamicscroll package: its scroll view is a plain ScrollRect here.
using UnityEngine.UI;

namespace dynamicscroll
{
    public class DynamicScrollRect : ScrollRect
    {
    }
}
