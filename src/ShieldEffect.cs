/*
 * Fades the renderer's tint alpha from at most 0.5 down to zero over half a second, then destroys
 * the object.
 */
using UnityEngine;

public class ShieldEffect : MonoBehaviour
{
    public float Tint = 0.5f;
    // Update is called once per frame
    void Update()
    {
        if (Tint > 0.5f)
            Tint = 0.5f;
        Tint -= Time.deltaTime;
        GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, Tint));
        if (Tint <= 0)
            Destroy(gameObject);
    }
}
