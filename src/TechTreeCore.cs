/*
 * Exposes a static instance, set in Awake, that holds the inspector-configured technologies with
 * their requirements and research times.
 */
using UnityEngine;

public class TechTreeCore : MonoBehaviour
{
    public static TechTreeCore Global;

    [System.Serializable]
    public class ResearchableTechnology
    {
        public string Name;
        public int[] TechRequirements;
        public float TimeToResearch;
    }
    public ResearchableTechnology[] Technologies;

    private void Awake()
    {
        Global = this;
    }
}
