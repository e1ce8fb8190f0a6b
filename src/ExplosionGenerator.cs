/*
 * On start, spawns a damage wave at this position with this Energy. It also spawns up to two
 * optional visuals: the first is sized Energy * 0.2, and the second is parented to this object.
 */
using UnityEngine;

public class ExplosionGenerator : MonoBehaviour 
{
	public float Energy = 1;

	public ExplosionVisualEffect VisualPrefab;
	public GameObject VisualPrefab2;
	public ExplosionWave WavePrefab;

	void Start () 
	{
		ExplosionWave NewWave = Instantiate(WavePrefab, transform.position, Quaternion.identity);
		NewWave.SetEnergy(Energy);

		if (VisualPrefab != null)
		{
			ExplosionVisualEffect NewVisual = Instantiate(VisualPrefab, transform.position, Quaternion.identity);
			// For example, Energy 1 gives a visual size of 0.2.
			NewVisual.SetSize(Energy * 0.2f);
		}
		if (VisualPrefab2 != null)
		{
			GameObject NewVisual = Instantiate(VisualPrefab2, transform.position, Quaternion.identity);
			NewVisual.transform.parent = transform;
		}
	}

	void Create ()
	{
		
	}
}
