/*
 * Panel holding a cliff-type dropdown; Activate only turns its game object on and adds no options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioCliffsPanel : DraggablePanel
{
    public Dropdown typeDrp;

    List<CliffInfo> cliffs;

    public void Activate()
    {

        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void OnTypeChanged(int value)
    {
    }
}
