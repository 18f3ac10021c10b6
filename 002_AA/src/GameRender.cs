using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game render root (the "GameRender" scene's object). Registered particle effects and
/// animating renders follow the game speed ("gameSpeedChanged"); entity renders queued for hiding
/// are taken down at the end of the frame.
/// </summary>
public class GameRender : MonoBehaviour
{
    public static GameRender instance;

    public FloorRender floorRender;
    public Transform effectsHolder;
    public Camera botCamera;
    public GameObject botGrp;
    public GameOverBot gameOverBot;
    public Transform godSculptPrj;
    public Transform militaryRangePrj;

    /// <summary>
    /// Shared generator; callers reseed it (e.g. with the game tick) before use.
    /// </summary>
    public System.Random rndGen = new System.Random();

    /// <summary>
    /// Repeatable generator; renders reseed it (e.g. with the entity uid) so they look the same
    /// each time they are made.
    /// </summary>
    public XXHash xxHash = new XXHash();

    private readonly HashSet<ParticleSystem> particleEffects = new HashSet<ParticleSystem>();
    private readonly HashSet<EntityRender> animatingRenders = new HashSet<EntityRender>();
    private readonly List<Entity> hideQueue = new List<Entity>();

    void Awake()
    {
        instance = this;
        // Shared by the entity renders, which set per-object material values through it.
        EntityRender.propertyBlock = new MaterialPropertyBlock();
        GameEventAggregator.Listen(this, "gameSpeedChanged", OnGameSpeedChanged);
    }

    void OnDestroy()
    {
        GameEventAggregator.StopListening(this, "gameSpeedChanged");
        if (instance == this)
        {
            instance = null;
        }
    }

    public void RegisterParticleEffect(ParticleSystem particleSystem)
    {
        if (particleEffects.Add(particleSystem))
        {
            ParticleSystem.MainModule main = particleSystem.main;
            main.simulationSpeed = CoreManager.instance.GetGameSpeed();
        }
    }

    public void DeregisterParticleEffect(ParticleSystem particleSystem)
    {
        particleEffects.Remove(particleSystem);
    }

    public void RegisterAnimatingEntityRender(EntityRender entityRender)
    {
        animatingRenders.Add(entityRender);
    }

    public void DeregisterAnimatingEntityRender(EntityRender entityRender)
    {
        animatingRenders.Remove(entityRender);
    }

    public void QueueEntityRenderHide(Entity entity)
    {
        hideQueue.Add(entity);
    }

    private void OnGameSpeedChanged()
    {
        int gameSpeed = CoreManager.instance.GetGameSpeed();
        foreach (ParticleSystem particleSystem in particleEffects)
        {
            ParticleSystem.MainModule main = particleSystem.main;
            main.simulationSpeed = gameSpeed;
        }
        foreach (EntityRender entityRender in animatingRenders)
        {
            entityRender.OnUpdateGameSpeed(gameSpeed);
        }
    }

    void LateUpdate()
    {
        if (hideQueue.Count == 0) return;

        foreach (Entity entity in hideQueue)
        {
            entity.DestroyRender();
        }
        hideQueue.Clear();
    }
}
