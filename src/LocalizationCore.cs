/*
 * Holds the current language's texts as a list indexed by ID, and switches languages using the
 * names shown in a dropdown. When a new language is chosen, it is loaded through FileBrowser,
 * saved in the game settings, and the resource list and spawn window names are rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class LocalizationCore : MonoBehaviour
{
  public static LocalizationCore Global;
  public bool Generate;
  public List<string> EnglishTexts;
  public List<string> Texts;
  public int CurrentLanguageID;
  public DropDownButton LanguageDropDownButton;
  // ==============================
  // =               Start        =
  // ==============================  
  void Awake()
  {
    Global = this;
    
    // An inspector switch: when it is set, the current Texts are written out through FileBrowser
    // once, and the flag is cleared.
    if(Generate)
    {
      FileBrowser.SaveLocalization(Texts);
      Generate = false;
    }
  }
  
  void Start()
  {
    GenerateLanguageDropDownButton();
  }
  // ==============================
  // =              Methods       =
  // ==============================
  //Work
  public void GenerateLanguageDropDownButton()
  {
      // The dropdown options are the localization names that FileBrowser finds. SetLanguage later
      // uses these same options to turn an ID into a name.
      LanguageDropDownButton.Options = FileBrowser.GetAllLocalizationName();
      LanguageDropDownButton.Regenerate();
  }
  
  public static string GetTextByID(int ID)
  {
    // Any ID past the end of the list returns the text "Error" instead of throwing.
    if(ID >= Global.Texts.Count)
    {
      return "Error";
    }
    
    return Global.Texts[ID];
  }
  
  public void SetLanguage(int ID)
  {
    CurrentLanguageID = ID;
    
    Debug.Log("Set language to: " + ID);
    
    // ID is a position in the dropdown options, not in Texts.
    string LanguageName = LanguageDropDownButton.Options[ID];
    FileBrowser.LoadLocalization(LanguageName);
    
    GameSettings.Global.Language = LanguageName;
    GameSettings.Global.Save();
    
    // The resource list and spawn names are rebuilt only after the new language has been loaded.
    ResourcesList.Global.Generate();
    SpawnWindow.Global.UpdateNamesLocalization();
  }
  
  // ==============================
  // =               EOF          =
  // ==============================
}
