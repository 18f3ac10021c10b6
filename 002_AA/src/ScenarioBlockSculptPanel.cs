/*
 * A draggable panel that shows and changes the sculpt mode of the current input state. The mode
 * toggles call the Click methods, which cast InputManager.instance.currentInputState to
 * InputGodBlockSculptState and call ChangeMode. The static onModeChanged event then turns the
 * matching toggle on and rewrites the hint label. The panel listens to that event only between
 * OnEnable and OnDisable, so calling Activate both shows the panel and starts listening. Each
 * method that casts needs the current input state to be the sculpt state, or the cast throws
 * InvalidCastException.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScenarioBlockSculptPanel : DraggablePanel
{
    public TextMeshProUGUI mainLbl;

    public Toggle modeBlockTgl;
    public Toggle modeSideTgl;
    public Toggle modeCornerTgl;
    public Toggle modeVertexTgl;

    private List<InputGodBlockSculptState.SculptMode> modes;

    public void Activate()
    {
        gameObject.SetActive(true);

        UpdateLabel();
    }

    private void OnEnable()
    {
        // The event is static and holds a reference to this panel, so it must be removed in
        // OnDisable to stop hidden or destroyed panels from getting calls.
        InputGodBlockSculptState.onModeChanged += InputGodBlockSculptState_onModeChanged;
    }

    private void OnDisable()
    {
        InputGodBlockSculptState.onModeChanged -= InputGodBlockSculptState_onModeChanged;
    }

    private void InputGodBlockSculptState_onModeChanged(InputGodBlockSculptState.SculptMode obj)
    {
        // A mode outside these four leaves every toggle as it was, but the label is still
        // refreshed.
        switch (obj)
        {
            case InputGodBlockSculptState.SculptMode.WHOLE:
                modeBlockTgl.isOn = true;
                break;
            case InputGodBlockSculptState.SculptMode.SIDE:
                modeSideTgl.isOn = true;
                break;
            case InputGodBlockSculptState.SculptMode.CORNER:
                modeCornerTgl.isOn = true;
                break;
            case InputGodBlockSculptState.SculptMode.VERTEX:
                modeVertexTgl.isOn = true;
                break;
        }

        UpdateLabel();
    }

    private void UpdateLabel()
    {
        InputGodBlockSculptState currentInputState = (InputGodBlockSculptState)InputManager.instance.currentInputState;

        // The label reads the mode from the input state, not from the event argument. An unlisted
        // mode keeps the previous text.
        switch(currentInputState.sculptMode)
        {
            case InputGodBlockSculptState.SculptMode.WHOLE:
                mainLbl.text = "Click and drag to adjust\nHold [Ctrl] to Flatten\nHold [Alt] to match neighbours";
                break;
            case InputGodBlockSculptState.SculptMode.SIDE:
                mainLbl.text = "Click and drag to adjust\nHold [Ctrl] to disable snapping";
                break;
            case InputGodBlockSculptState.SculptMode.CORNER:
                mainLbl.text = "Click and drag to adjust\nHold [Ctrl] to disable snapping";
                break;
            case InputGodBlockSculptState.SculptMode.VERTEX:
                mainLbl.text = "Click and drag to adjust";
                break;
        }
    }

    public void ClickModeBlock(bool isOn)
    {
        // Toggles also report being turned off. That false call is ignored, so switching a toggle
        // off never changes the mode.
        if (isOn)
        {
            InputGodBlockSculptState currentInputState = (InputGodBlockSculptState)InputManager.instance.currentInputState;
            currentInputState.ChangeMode(InputGodBlockSculptState.SculptMode.WHOLE);
        }
    }

    public void ClickModeSide(bool isOn)
    {
        if (isOn)
        {
            InputGodBlockSculptState currentInputState = (InputGodBlockSculptState)InputManager.instance.currentInputState;
            currentInputState.ChangeMode(InputGodBlockSculptState.SculptMode.SIDE);
        }
    }
    public void ClickModeCorner(bool isOn)
    {
        if (isOn)
        {
            InputGodBlockSculptState currentInputState = (InputGodBlockSculptState)InputManager.instance.currentInputState;
            currentInputState.ChangeMode(InputGodBlockSculptState.SculptMode.CORNER);
        }
    }
    public void ClickModeVertex(bool isOn)
    {
        if (isOn)
        {
            InputGodBlockSculptState currentInputState = (InputGodBlockSculptState)InputManager.instance.currentInputState;
            currentInputState.ChangeMode(InputGodBlockSculptState.SculptMode.VERTEX);
        }
    }
}
