/// <summary>
/// Gives back temp (preview) entities of one class. A temp entity was never added to the world, so
/// releasing it only drops its render.
/// </summary>
public static class TPool<T> where T : Entity
{
    public static void Release(T entity)
    {
        entity.DestroyRender();
    }
}
