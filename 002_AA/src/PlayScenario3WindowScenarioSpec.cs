/*
 * Pairs a scenario icon with the scenario id it stands for.
 */
using System;
using TMPro;

[Serializable]
public class PlayScenario3WindowScenarioSpec
{
    public PlayScenario3WindowScenarioItemUI iconUI;
    public ScenarioID scenarioId;
}
