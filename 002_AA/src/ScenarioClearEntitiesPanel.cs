/*
 * Brush-size panel for the clear-entities tool, kept in two-way sync with the current
 * InputGodClearEntitiesState. The slider works in tenths of the state's brush size, so a size of
 * 1.5 shows as 15. Size changes from the state arrive through a static event and move the slider
 * with isExternalSet raised, so OnBrushSizeChanged does not send them back.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenarioClearEntitiesPanel : DraggablePanel
{
    public Slider brushSizeSld;
    public TMPro.TMP_InputField brushSizeIpt;
    public Toggle floraTgl;
    public Toggle natResourcesTgl;

    public Toggle cliffsTgl;

    bool isExternalSet;

    public void Activate()
    {
        // Assumes the current input state is the clear-entities state; with any other state the
        // cast yields null.
        this.brushSizeSld.value = (InputManager.instance.currentInputState as InputGodClearEntitiesState).currentBrushSize * 10f;
        this.InputGodSculptState_onBrushSizeChanged((InputManager.instance.currentInputState as InputGodClearEntitiesState).currentBrushSize);

        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        InputGodClearEntitiesState.onBrushSizeChanged += this.InputGodSculptState_onBrushSizeChanged;

    }

    void OnDisable()
    {
        InputGodClearEntitiesState.onBrushSizeChanged -= this.InputGodSculptState_onBrushSizeChanged;

    }

    private void InputGodSculptState_onBrushSizeChanged(float brushSize)
    {
        this.isExternalSet = true;
        this.brushSizeSld.value = brushSize * 10f;
        this.isExternalSet = false;

        // The text box shows the slider value rounded to a whole number.
        this.brushSizeIpt.text = (brushSize * 10f).ToString("0");
    }

    public void OnBrushSizeChanged(float value)
    {
        if (!this.isExternalSet)
        {
            (InputManager.instance.currentInputState as InputGodClearEntitiesState).SetBrushSize(value / 10f);
        }
    }
    public void OnEndEditBrushSize(string value)
    {
        int brushSize;
        if(int.TryParse(value, out brushSize))
        {
            // The typed number is in slider units, so 15 stands for a brush size of 1.5.
            this.brushSizeSld.value = brushSize;
        }
    }
}
