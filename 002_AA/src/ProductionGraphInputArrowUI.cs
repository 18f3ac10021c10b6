/// <summary>
/// The arrow joining a progress graph's inputs to its middle; one variant per input count.
/// </summary>
public class ProductionGraphInputArrowUI : BaseMonoBehaviour
{
}
