/*
 * Wraps the game's file access. World saves go through BinarySaver as object arrays, ship files
 * are deleted in pairs, textures load from and save to PNG, camera images are rendered off screen,
 * and localization and the chat log are plain text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// Paths are relative to the game folder: Saves/<world>.world, Saves/Ships/<name>.ship and .png,
// Localization/<language>.txt (one text a line, line N = text ID N, a line break inside a text as \n),
// Saves/ChatLog.txt.
public static class FileBrowser
{
	const string LocalizationFolder = "Localization";

	public static void CheckDirectory()
	{
		// Creates Saves and Saves/Ships if they are missing and leaves existing folders as they
		// are.
		Directory.CreateDirectory("Saves/Ships");
	}

	public static object[] LoadFile(string Path)
	{
		// Null when the file is missing or holds something other than an object array.
		return BinarySaver.Load(Path) as object[];
	}

	public static void SaveFile(object[] Data, string Name)
	{
		CheckDirectory();
		BinarySaver.Save(Data, "Saves/" + Name + ".world");
	}

	public static void DeleteFile(string WorldName)
	{
		File.Delete("Saves/" + WorldName + ".world");
	}

	public static void DeleteShipFile(string Name)
	{
		File.Delete("Saves/Ships/" + Name + ".ship");
		// A ship is a .ship file plus its .png image, and both are removed.
		File.Delete("Saves/Ships/" + Name + ".png");
	}

	public static string[] GetAllNames(string Folder, string Extension)
	{
		if (!Directory.Exists(Folder))
		{
			return new string[0];
		}
		// Names come back without folder or extension and are sorted ordinally, so upper-case
		// names come before lower-case ones.
		string[] Files = Directory.GetFiles(Folder, "*" + Extension);
		for (int i = 0; i < Files.Length; i++)
		{
			Files[i] = Path.GetFileNameWithoutExtension(Files[i]);
		}
		System.Array.Sort(Files, System.StringComparer.Ordinal);
		return Files;
	}

	public static Texture2D LoadTexture2DFromFile(string Path)
	{
		if (!File.Exists(Path))
		{
			return null;
		}
		// The 2×2 size is replaced by the image's own size when LoadImage succeeds. Data it cannot
		// decode gives null.
		Texture2D Texture = new Texture2D(2, 2);
		return Texture.LoadImage(File.ReadAllBytes(Path)) ? Texture : null;
	}

	public static void SaveTexture2DToPNG(Texture2D Texture, string Path)
	{
		File.WriteAllBytes(Path, Texture.EncodeToPNG());
	}

	public static Texture2D GetImageFromCamera(Camera FromCamera)
	{
		int Width = Screen.width, Height = Screen.height;
		// Renders the camera once at screen size into a temporary texture and copies the pixels.
		// The camera's target and the active render texture are reset afterwards.
		RenderTexture rt = RenderTexture.GetTemporary(Width, Height, 24);
		RenderTexture.active = rt;
		FromCamera.targetTexture = rt;
		FromCamera.Render();
		Texture2D Image = new Texture2D(Width, Height);
		Image.ReadPixels(new Rect(0, 0, Width, Height), 0, 0);
		Image.Apply();
		FromCamera.targetTexture = null;
		RenderTexture.active = null;
		rt.Release();
		return Image;
	}

	public static string[] GetAllLocalizationName()
	{
		return GetAllNames(LocalizationFolder, ".txt");
	}

	public static void LoadLocalization(string Language)
	{
		string Path = LocalizationFolder + "/" + Language + ".txt";
		if (!File.Exists(Path))
		{
			Debug.LogWarning("Localization file not found: " + Path);
			return;
		}
		List<string> Texts = new List<string>();
		foreach (string Line in File.ReadAllLines(Path))
		{
			// Turns the two-character escape, a backslash followed by n, back into a real line
			// break, so line N stays text ID N.
			Texts.Add(Line.Replace("\\n", "\n"));
		}
		LocalizationCore.Global.Texts = Texts;
	}

	public static void SaveLocalization(List<string> Texts)
	{
		Directory.CreateDirectory(LocalizationFolder);
		List<string> Lines = new List<string>();
		foreach (string Text in Texts)
		{
			// Carriage returns are dropped and line breaks are escaped, so each text stays on one
			// line. The output always goes to English.txt.
			Lines.Add(Text.Replace("\r", "").Replace("\n", "\\n"));
		}
		File.WriteAllLines(LocalizationFolder + "/English.txt", Lines);
	}

	public static void SaveChatLog(string Text)
	{
		CheckDirectory();
		// Appends without adding a line break, so the caller's text must carry its own.
		File.AppendAllText("Saves/ChatLog.txt", Text);
	}
}
