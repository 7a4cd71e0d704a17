// A plain stand-in for the UnityEngine.UI member that this project calls: a Text that holds its
// string; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }
}
