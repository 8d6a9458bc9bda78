// Stand-in for the Unity engine's UI namespace (UnityEngine.UI), which a game file imports; the
// game draws its screens with NGUI, so only the plain text element is here.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
