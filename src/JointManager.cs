/*
 * Holds a list of other JointManager components attached to this one, with no behavior of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class JointManager : MonoBehaviour 
{
	public List<JointManager> AttachedObjects;
}
