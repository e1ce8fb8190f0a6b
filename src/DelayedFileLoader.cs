using UnityEngine;

// Kept over a scene reload: once the new scene has started, hosts FileNameToLoad with the
// current session's network settings, then removes itself.
public class DelayedFileLoader : MonoBehaviour
{
	public string FileNameToLoad;

	GameManager OldScene;
	int Port, Players;
	string Password;
	int FramesInNewScene;

	void Awake()
	{
		OldScene = GameManager.Global;
		Port = OldScene.GamePort;
		Players = OldScene.GamePlayerCount;
		Password = OldScene.GamePassword;
	}

	void Update()
	{
		if (GameManager.Global == null || GameManager.Global == OldScene)
		{
			return;
		}
		// One frame in the new scene lets its objects run Start first.
		if (++FramesInNewScene < 2)
		{
			return;
		}
		CreateNewWorldWindow.Host(FileNameToLoad, Port, Password, Players);
		Destroy(gameObject);
	}
}
