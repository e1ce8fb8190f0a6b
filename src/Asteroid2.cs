/*
 * Loads a 32 by 32 grid of resource amounts from a texture, shows one block per filled cell, and
 * lets other code mine cells down to nothing. Every white pixel starts its cell at 1000, and any
 * other colour leaves the cell empty at 0. GatherCell lowers a cell's amount and shrinks or
 * removes its block to match. CheckIntegrity flood-fills a copy of the grid to find each separate
 * group of filled cells that touch by edges, and logs the size of each group.
 */
using UnityEngine;
using System.Collections.Generic;

public class Asteroid2 : MonoBehaviour 
{
  /// <summary>
  /// Indexed [x, z] in the range 0 to 31. A value of 0 means empty, and any other value is the
  /// amount left in that cell.
  /// </summary>
  public int[,] ContentArray;
  /// <summary>
  /// Queue of cells still to expand during one flood fill. Items are read from the front and
  /// removed after their neighbours are checked.
  /// </summary>
  List<Vector2> ForCheck;
  /// <summary>
  /// Copies of the cell values that belong to the group being filled. It is reset for each new
  /// group.
  /// </summary>
  int[,] PartArray;
  int TotalCount;
  int PartsCount;
  
  public Transform BlockPrefab;
  public Transform[,] RenderBlocks;
  
  public Texture2D Map;
  
  void Start() 
  {
    // Every cell starts at 0, so only white pixels below become filled.
    ContentArray = new int[32, 32];
    
    for(int i = 0; i < 32; i++)
    {
      for(int k = 0; k < 32; k++)
      {
        // Pixel x comes from i and pixel y from k, so the texture's vertical axis becomes the
        // grid's z axis. The colour must match white exactly.
        Color Pixel = Map.GetPixel(i, k);
        
        if(Pixel == Color.white)
        {
          ContentArray[i, k] = 1000;
        }
      }
    }
    
    RenderArray();
  }

  public void CheckIntegrity()
  {
    // Counts filled cells before any flood fill runs.
    TotalCount = 0;
    // The flood fill sets visited cells to 0, so a copy is kept and put back at the end.
    int[,] Content = (int[,])ContentArray.Clone();
    
    for(int i = 0; i < 32; i++)
    { 
      for(int k = 0; k < 32; k++)
      {
        if(ContentArray[i, k] != 0)
        {
          TotalCount++;
        }
      }
    }
    
    //foreach part
    for(int i = 0; i < 32; i++)
    { 
      for(int k = 0; k < 32; k++)
      {
        // Cells already taken by an earlier group are 0 by now, so each group is started once. For
        // example, two separate 3-cell patches log 3 and then 3.
        if(ContentArray[i, k] != 0)
        {
          StartForCheck(i, k);
        }
      }
    }
    
    // Puts back the copy taken before the fills, so the real amounts are restored after the
    // search.
    ContentArray = Content;
  }
  
  /// <summary>
  /// Breadth-first fill over the four edge neighbours, starting at (x, y). PartsCount ends as the
  /// number of cells in this group.
  /// </summary>
  void StartForCheck(int x, int y)
  {
    //several Lists to store data
    ForCheck = new List<Vector2>();
    PartArray = new int[32, 32];
    
    PartsCount = 0;
    
    MoveCell(x, y);
    
    //cycle to check everything
    while(ForCheck.Count != 0)
    {
      Vector2 Target = ForCheck[0];
      
      int X = (int)Target.x;
      int Y = (int)Target.y;
      
      MoveCell(X + 1, Y);
      MoveCell(X - 1, Y);
      MoveCell(X, Y + 1);
      MoveCell(X, Y - 1);
      
      // Each cell is queued only once, because MoveCell sets it to 0 before queuing it, so Remove
      // takes out this front entry.
      ForCheck.Remove(Target);
    }
    
    Debug.Log(PartsCount);
  }
  
  
  /// <summary>
  /// Bounds check and visit. A filled cell is copied into PartArray, marked visited by setting it
  /// to 0, queued, and counted. Cells out of range or already 0 are ignored.
  /// </summary>
  void MoveCell(int X, int Y)
  {
    if(X < 0 || Y < 0 || X >= 32 || Y >= 32)
    {
      return;
    }
    
    if(ContentArray[X, Y] != 0)
    {
      
      PartArray[X, Y] = ContentArray[X, Y];
      ContentArray[X, Y] = 0;
      ForCheck.Add(new Vector2(X, Y));
      
      PartsCount++;
    }
  }
  
  /// <summary>
  /// Rebuilds every block from ContentArray, so existing children are destroyed first.
  /// </summary>
  void RenderArray()
  {
    foreach(Transform Child in transform)
    {
      Destroy(Child.gameObject);
    }
    
    RenderBlocks = new Transform[32, 32];
    
    for(int i = 0; i < 32; i++)
    {
      for(int k = 0; k < 32; k++)
      {
        if(ContentArray[i, k] != 0)
        {
          // The grid offset is added in world axes: cell (i, k) goes to i along x and k along z
          // from the object's position.
          Vector3 InstantiatePos = transform.position + new Vector3(i, 0, k);
        
          Transform Instantiated = Instantiate(BlockPrefab, InstantiatePos, transform.rotation);
          Instantiated.parent = transform;
          
          RenderBlocks[i, k] = Instantiated;
        }
      }
    }
  }
  
  /// <summary>
  /// Removes Amount from one cell. For example, 1000 minus 250 leaves 750, so the block is scaled
  /// to 0.75. At 0 or below, the cell is set to exactly 0 and its block is destroyed.
  /// </summary>
  public void GatherCell(int x, int y, int Amount)
  {
    ContentArray[x, y] -= Amount;
    
    if(ContentArray[x, y] <= 0)
    {
      ContentArray[x, y] = 0;
      
      if(RenderBlocks[x, y] != null)
      {
        Destroy(RenderBlocks[x, y].gameObject);
        RenderBlocks[x, y] = null;
      }
    }
    else
    {
      float Scale = ContentArray[x, y] / 1000f;
      RenderBlocks[x, y].localScale = new Vector3(Scale, Scale, Scale);
    }
  }
}
