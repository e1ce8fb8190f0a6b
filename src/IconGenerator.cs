/*
 * Renders thumbnail textures for the modules listed in a SpawnWindow. It turns on a staging scene
 * and turns off DirLight, then places each module in front of a camera that draws into a temporary
 * render texture. The pixels are copied into one new Texture2D per module, and the scene, light
 * and render texture are restored or released at the end.
 */
using UnityEngine;

public class IconGenerator : MonoBehaviour 
{
    public SpawnWindow ConnectedSpawnWindow;

    public GameObject Scene;
    public Camera RenderCamera;
    public GameObject DirLight;

    public int SizeX = 128;
    public int SizeY = 128;

    public float CameraDistanceFactor = 1;

    public Texture2D[] GenerateForLargeObjects()
    {
        return Generate(ConnectedSpawnWindow.Objects);
    }

    Texture2D[] Generate(ModuleCore[] ObjectsArray)
    {
        Scene.SetActive(true);
        DirLight.SetActive(false);

        RenderTexture rt = RenderTexture.GetTemporary(SizeX, SizeY, 24);
        RenderTexture.active = rt;
        RenderCamera.targetTexture = rt;

        Texture2D[] Images = new Texture2D[ObjectsArray.Length];

        for (int i = 0; i < ObjectsArray.Length; i++)
        {
            Debug.Log("Generate icon for object" + i);
            GameObject O = Instantiate(ObjectsArray[i].gameObject, transform.position, Quaternion.identity);

            O.GetComponent<ModuleCore>().RecalcualteBounds();
            Bounds B = O.GetComponent<ModuleCore>().bounds;

            O.transform.Translate(-B.center);
            
            // Pushes the copy along the camera's view direction by its bounds diagonal times
            // CameraDistanceFactor, so larger modules sit farther away: a diagonal of 10 with
            // factor 1 moves it 10 units.
            O.transform.Translate(RenderCamera.transform.forward * B.size.magnitude * CameraDistanceFactor);

            Images[i] = GetImageFromCamera(RenderCamera);
            // DestroyImmediate clears the copy before the next module is rendered.
            DestroyImmediate(O);
        }

        
        RenderTexture.active = null;
        RenderCamera.targetTexture = null;
        RenderTexture.ReleaseTemporary(rt);

        Scene.SetActive(false);
        DirLight.SetActive(true);
        return Images;
    }

    public Texture2D GetImageFromCamera(Camera camera)
    {
        camera.Render();
        Texture2D Image = new Texture2D(SizeX, SizeY);
        // ReadPixels copies from RenderTexture.active, which Generate pointed at the camera's
        // target.
        Image.ReadPixels(new Rect(0, 0, SizeX, SizeY), 0, 0);
        Image.Apply();

        return Image;
    }


}
