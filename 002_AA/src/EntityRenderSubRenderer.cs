/// <summary>
/// Points from a child object back to the EntityRender that owns it.
/// </summary>
public class EntityRenderSubRenderer : BaseMonoBehaviour
{
	//* Assigned in Entities Manager
	public EntityRender entityRender;
}
