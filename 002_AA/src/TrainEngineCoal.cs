/// <summary>
/// Coal engine variant with no behaviour beyond TrainEngine.
/// </summary>
public class TrainEngineCoal : TrainEngine
{
    
}
