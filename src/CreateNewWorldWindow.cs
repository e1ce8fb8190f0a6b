/*
 * Starts hosting from the main menu. A new world is built from the CreateWorldGUI form, or a saved
 * world is hosted under the name picked in SelectWorldWindow; both use the form's port, player
 * limit and password.
 */
using UnityEngine;

// Main-menu host window: reads the new-game form (CreateWorldGUI) and hosts a new or saved world.
public class CreateNewWorldWindow : MonoBehaviour
{
	public string DefaultWorldName = "New World";
	public int DefaultPort = 25555;
	public int DefaultPlayers = 1;

	public void CreateNewWorld()
	{
		CreateWorldGUI Form = CreateWorldGUI.Global;
		string WorldName = Form.WorldName.text.Trim();
		// Whitespace-only names count as empty and fall back to DefaultWorldName.
		if (WorldName == string.Empty)
		{
			WorldName = DefaultWorldName;
		}
		GameManager.Global.SetPublicServer(Form.PublicServer.isOn);
		GameSettings.Global.SetSandboxModeToggle(Form.SandboxMode.isOn);
		// An empty count field leaves WorldCreator's own value unchanged.
		if (Form.StationsAmount.text != string.Empty)
		{
			WorldCreator.Global.SetStationsCount(Form.StationsAmount.text);
		}
		if (Form.AsteroidsAmount.text != string.Empty)
		{
			WorldCreator.Global.SetBigAsteroidsAmount(Form.AsteroidsAmount.text);
		}
		GameManager.Global.CreateNewWorldByButton(WorldName, Port(), Password(), Players());
	}

	public void LoadGame()
	{
		Host(SelectWorldWindow.Global.SelectedFile, Port(), Password(), Players());
	}

	public static void Host(string WorldName, int Port, string Password, int Players)
	{
		GameManager.Global.LoadWorldByButton(WorldName, Port, Password, Players);
		// Hides the loading screen straight after the load call returns.
		GameGUI.Global.LoadingScreen.SetActive(false);
	}

	int Port()
	{
		int Value;
		// Text that does not parse, including empty text, falls back to the default, so "abc"
		// gives DefaultPort.
		return int.TryParse(CreateWorldGUI.Global.Port.text, out Value) ? Value : DefaultPort;
	}

	int Players()
	{
		int Value;
		return int.TryParse(CreateWorldGUI.Global.MaxPlayers.text, out Value) ? Value : DefaultPlayers;
	}

	string Password()
	{
		return GameManager.Global.PasswordBox.text;
	}
}
