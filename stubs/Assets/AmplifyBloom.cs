// Stand-in for the Amplify Bloom asset (namespace AmplifyBloom): the effect's base class and the demo UI
// element base (its action enum DemoUIElementAction is in the game, src/WorldCreator.cs). No rendering here.
using UnityEngine;

namespace AmplifyBloom
{
    public class AmplifyBloomBase : MonoBehaviour { }


    public abstract class DemoUIElement : MonoBehaviour
    {
        public virtual void DoAction(DemoUIElementAction action, params object[] vars) { }
        public virtual void Idle() { }
    }
}
