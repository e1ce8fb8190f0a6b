/*
 * Makes a random full name from fixed lists of first names and last names.
 */
using UnityEngine;

public class NameGenerator : MonoBehaviour 
{
  
  
  public static string GenerateName()
  {
    string[] ManNames = new string[]{"Jacob", "Michael", "Joshua", "Matthew", "Ethan", "Andrew", "Daniel", "William", "Joseph", "Christopher"};
    string[] WomanNames = new string[]{"Emily", "Emma", "Madison", "Olivia", "Hannah", "Abigail", "Isabella", "Ashley", "Samantha", "Elizabeth"};
    
    string[] LastNames = new string[]{"Anderson", "Bishop", "Carter", "Duncan", "Elmers", "Freeman", "Garrison", "Hawkins", "Jackson", "Kennett"};
    
    string Name = string.Empty;
    
    // An even split between the two first-name lists. Random.Range with ints leaves out the upper
    // bound, so indexes 0 to 9 cover every name.
    if(Random.value >= 0.5f)
    {
      Name = ManNames[Random.Range(0, ManNames.Length)] + " " + LastNames[Random.Range(0, LastNames.Length)];
    }
    else
    {
      Name = WomanNames[Random.Range(0, WomanNames.Length)] + " " + LastNames[Random.Range(0, LastNames.Length)];
    }
    
    return Name;
  }
}
