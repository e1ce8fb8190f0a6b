/*
 * Each frame this binds the panel to the selected shield generator and keeps its two resize
 * sliders in sync with it in both directions.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldCP : ControlPanel
{
    ShieldGenerator shieldGenerator;
    ShieldGenerator shieldGeneratorPrev;
    public Text CurrentHP;
    public Text MaximumHP;
    public Text ChargeRate;
    public Text CurrentRadius;
    public Text NewRadiusText;
    public Text NewConsumptionText;
    public Slider NewSizeXSlider;
    public Slider NewSizeYSlider;
    public GameObject Active;
    public GameObject Inactive;
    public GameObject Charging;
    public RectTransform ChargeBar;

    void Update()
    {
        ConnectToSelected(typeof(ShieldGenerator));

        if (ConnectedTo != null)
        {
            shieldGenerator = (ShieldGenerator)ConnectedTo;

            // The sliders are loaded from the generator only when the selection changes. After
            // that the sliders are the source and are written back every frame, so a user's drag
            // stays in place.
            if (shieldGeneratorPrev != shieldGenerator)
            {
                shieldGeneratorPrev = shieldGenerator;
                NewSizeXSlider.value = shieldGenerator.NewSizeX;
                NewSizeYSlider.value = shieldGenerator.NewSizeY;
            }

            // The limits are reapplied every frame before the write-back, so the sizes handed to
            // the generator stay between MinRadius and MaxRadius.
            NewSizeXSlider.minValue = shieldGenerator.MinRadius;
            NewSizeXSlider.maxValue = shieldGenerator.MaxRadius;
            NewSizeYSlider.minValue = shieldGenerator.MinRadius;
            NewSizeYSlider.maxValue = shieldGenerator.MaxRadius;

            shieldGenerator.NewSizeX = NewSizeXSlider.value;
            shieldGenerator.NewSizeY = NewSizeYSlider.value;

            // The white circle shows the size in effect now and the yellow one the pending size.
            CircleDisplayer.DisplayFor(shieldGenerator.transform, Color.white, shieldGenerator.CurSizeX, shieldGenerator.CurSizeY);
            CircleDisplayer.DisplayFor(shieldGenerator.transform, Color.yellow, shieldGenerator.NewSizeX, shieldGenerator.NewSizeY);
        }
    }
}
