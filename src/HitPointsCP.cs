/*
 * Each frame, connects to the selected HitPoints and shows its health as text, a scaled bar, and
 * colours blended from MinColor to MaxColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitPointsCP : ControlPanel {

	public Text TextLabel;
	public Transform Bar;
	public Image Image1; //Background
	public Image Image2; //Bar
	public Color MinColor;
	public Color MaxColor;
	private HitPoints hitPoints;
	
	void Update () 
	{
		ConnectToSelected(typeof(HitPoints));

		if (ConnectedTo != null)
		{
			hitPoints = (HitPoints)ConnectedTo;
			// Both values are multiplied by Quality. With CurHP 40, MaxHP 100 and Quality 1.5, the
			// label reads "60 / 150".
			TextLabel.text = Mathf.Round(hitPoints.CurHP * hitPoints.Quality).ToString()+" / "+(hitPoints.MaxHP * hitPoints.Quality).ToString();

			// The bar uses the unscaled ratio: 40 of 100 gives 40% width and a colour 40% of the
			// way from MinColor to MaxColor.
			float NewXScale = hitPoints.CurHP / hitPoints.MaxHP;
			Bar.localScale = new Vector3(NewXScale,1,1);
			
			Color NewColor = Color.Lerp(MinColor, MaxColor, NewXScale);
			Image2.color = NewColor;
			// The background uses the bar's colour at 25% alpha.
			NewColor.a = 0.25f;
			Image1.color = NewColor;
		}
	}
}
