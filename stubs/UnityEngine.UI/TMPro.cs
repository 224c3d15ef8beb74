// Stand-in for TMPro / TextMesh Pro (not the real library): the game only imports the namespace, so one type keeps it visible.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { }
}
