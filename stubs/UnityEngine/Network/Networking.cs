// Stand-in for the Unity engine (UnityEngine.Networking): the game imports the namespace but uses nothing
// from it; one type keeps the namespace present.
namespace UnityEngine.Networking
{
    public class UnityWebRequest { }
}
