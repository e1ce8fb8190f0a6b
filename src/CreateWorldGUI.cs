/*
 * Holds links to the world-creation input fields and toggles. The most recently awakened instance
 * is exposed through the static Global field so other code can read them.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateWorldGUI : MonoBehaviour
{
	// DON'T REMOVE!
	public static CreateWorldGUI Global;

	// LINKS
	[Header("Name")]
	public InputField WorldName;
	[Header("Network settings")]
	public InputField Port;
	public InputField MaxPlayers;
	public Toggle PublicServer;
	[Header("Game settings")]
	public Toggle SandboxMode;
	public InputField StationsAmount;
	public InputField AsteroidsAmount;

	void Awake ()
	{
		Global = this;
	}

	void Update ()
	{
		
	}
}
