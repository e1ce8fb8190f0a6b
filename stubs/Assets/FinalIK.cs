// Stand-in for the Final IK asset (namespace RootMotion.FinalIK): the CCD IK component, a field type only.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class CCDIK : MonoBehaviour { }
}
