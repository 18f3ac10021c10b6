using System;
using UnityEngine;

/// <summary>
/// Developer mode switch (Resources/DevTools). Setting isOn raises onToggled when the state
/// changes (and emits "devToolsToggled"); windows apply the current state themselves when they open.
/// </summary>
public class DevTools : ResourceSingleton<DevTools>
{
    public static event Action<bool> onToggled;

    [SerializeField]
    private bool _isOn;

    public bool isOn
    {
        get { return _isOn; }
        set
        {
            if (_isOn == value) return;
            _isOn = value;
            onToggled?.Invoke(value);
            GameEventAggregator.Emit("devToolsToggled", value);
        }
    }

    /// <summary>
    /// Shift held while dev tools are on: the dev override for checks such as sculpting.
    /// </summary>
    public bool IsShift()
    {
        return isOn && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
    }
}
