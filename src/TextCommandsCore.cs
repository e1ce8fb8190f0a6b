using UnityEngine;

public class TextCommandsCore : MonoBehaviour //Module
{

    [System.Serializable]
    public class TextCommand
    {
        /// <summary>
        /// Several phrasings map to the same command ID.
        /// </summary>
        public string[] Texts; //e.g. "Move to", "Go to", "Set Destination:"
        public int ID;
    }
    public static TextCommandsCore Global;
    public TextCommand[] AllCommands;
    public CommandModule SelectedShip;
}
