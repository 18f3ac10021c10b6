/// <summary>
/// View of a mountain holding a mineable natural resource deposit.
/// </summary>
public class MountainNaturalResourceMineRender : FloraRender
{
    public MountainNaturalResourceMine mountainNaturalResourceMine { get; private set; }

    public override void OnCreation(Entity entity)
    {
        mountainNaturalResourceMine = entity as MountainNaturalResourceMine;
        base.OnCreation(entity);
    }

    public override void Reset()
    {
        mountainNaturalResourceMine = null;
        base.Reset();
    }
}
