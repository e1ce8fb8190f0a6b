/*
 * While Active, each frame picks the unfinished module under the mouse cursor and lets the player
 * build it by holding the left button. A BuildEffect shows on that module from the press until the
 * release.
 */
using UnityEngine;

public class BuildRay : MonoBehaviour
{
    public bool Active = false;

    public BuildEffect BuildEffectPrefab;
    public BuildEffect BuildEffectInstance;

    public ModuleCore SelectedModule;

    // Update is called once per frame
    void Update()
    {
        if (Active)
        {
            // Cleared every frame, so a module stays selected only while the cursor is over it and
            // it is still unfinished.
            SelectedModule = null;
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // The ModuleCore is looked up on the parent of the collider that was hit, so a
            // collider sitting directly on the module root is not picked.
            if (Physics.Raycast(ray, out hit) && hit.collider.transform.parent != null)
            {
                ModuleCore MC = hit.collider.transform.parent.GetComponent<ModuleCore>();
                Debug.Log(MC);
                if (MC != null && MC.BuildProgress < 1.0f)
                {
                    SelectedModule = MC;
                }
            }

            if (Input.GetMouseButtonDown(0) && SelectedModule != null)
            {
                SpawnEffect();
            }

            if (Input.GetMouseButton(0) && SelectedModule != null)
            {
                // At 0.1 per second of holding, taking a module from 0 to 1.0 needs ten seconds.
                SelectedModule.BuildProgress += Time.deltaTime * 0.1f;
            }

            if (Input.GetMouseButtonUp(0))
            {
                RemoveEffect();
            }
        }
    }

    void SpawnEffect()
    {
        BuildEffectInstance = Instantiate(BuildEffectPrefab);
        BuildEffectInstance.transform.parent = SelectedModule.transform;
        BuildEffectInstance.transform.localPosition = new Vector3(0, 0.5f, 0);
        BuildEffectInstance.transform.localEulerAngles = Vector3.zero;
    }

    void RemoveEffect()
    {
        if (BuildEffectInstance != null)
        {
            Destroy(BuildEffectInstance.gameObject);
        }
    }
}
