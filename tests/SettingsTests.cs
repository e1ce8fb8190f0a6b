/*
 * Changes options and rebinds a hotkey through the options menu, then restarts the scene twice
 * with EngineHost.Reset and Scene.Build. The values must read back the same after both restarts.
 * The second test checks that a mouse click during a rebind leaves the hotkey waiting for its key.
 */
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class SettingsTests : PlayerTest
{
    [Fact]
    public void ChangedOptionsAndRebindingComeBackAfterTwoRestarts()
    {
        GameSettings s = Scene.Get<GameSettings>();
        Assert.Equal("80%", s.controlElements.AudioTextValue.text);
        Assert.Equal("40%", s.controlElements.MusicTextValue.text);
        // Hotkey 6 is rebound to K. The edit of hotkey 0 is left with Escape, and the assert below
        // expects it to keep W.
        Run("call MainMenu MainMenu.OpenOptions", "call InvertMouseYAxis Toggle.OnSubmit null", "call SwapMouseButtons Toggle.OnSubmit null",
            "call SliderAutoSaveInterval Slider.set_value 10", "call AudioScrollbar Slider.set_value 5", "call ShowTime Toggle.OnSubmit null",
            "call InputEditor InputEditor.RequestToEditHotkey 6", "key K", "call InputEditor InputEditor.RequestToEditHotkey 0", "key Escape",
            "call InputEditor InputEditor.SaveHotkeys", "call GameSettings GameSettings.ApplyGraphicSettings");
        for (int i = 0; i < 2; i++) { EngineHost.Reset(); Scene.Build(); Commands.Frames(2); }
        s = Scene.Get<GameSettings>();
        InputEditor input = Scene.Get<InputEditor>();
        Assert.True(s.InvertMouseYAxis && s.SwapMouseButtons && !s.controlElements.ShowTime.isOn);
        // The slider was set to 10 and the interval reads 600, so the stored interval is the
        // slider value times 60.
        Assert.Equal(600, s.AutoSaveInterval);
        // The audio slider at 5 reads 50%, up from the 80% checked before the changes.
        Assert.Equal("50%", s.controlElements.AudioTextValue.text);
        Assert.Equal(new[] { KeyCode.W, KeyCode.K }, new[] { input.Hotkeys[0], input.Hotkeys[6] });
        Assert.Equal("Build Menu: <color=#71B2D8>K</color>", input.Buttons[6].GetComponent<InputEditorButtons>().ButtonsText.text);
    }

    // A rebind took the keyCode of the first GUI pass, and a mouse click's pass has none.
    [Fact]
    public void AClickWhileAHotkeyWaitsForItsKeyKeepsItWaiting()
    {
        // The click comes between the request and the key, and K must still be taken as the new
        // binding.
        Run("call MainMenu MainMenu.OpenOptions", "call InputEditor InputEditor.RequestToEditHotkey 6", "click 0", "key K");
        Assert.Equal(KeyCode.K, Scene.Get<InputEditor>().Hotkeys[6]);
    }
}
