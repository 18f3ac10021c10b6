using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game render root (the "GameRender" scene's object). At the end of each frame it makes the
/// renders of the entities that appeared, hands the entities' queued events to their renders,
/// updates the renders of dirty entities and takes down the renders queued for hiding. Registered
/// particle effects and animating renders follow the game speed ("gameSpeedChanged").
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
    private readonly List<Entity> createQueue = new List<Entity>();
    private readonly List<KeyValuePair<Entity, EntityEvent>> eventQueue = new List<KeyValuePair<Entity, EntityEvent>>();
    private readonly List<Entity> updateEntities = new List<Entity>();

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

    /// <summary>
    /// The entity's render is made at the end of the frame, once its creation has run.
    /// </summary>
    public void QueueEntityRenderCreation(Entity entity)
    {
        createQueue.Add(entity);
    }

    /// <summary>
    /// The event reaches the entity's render at the end of the frame; it is dropped when the
    /// entity has no render by then.
    /// </summary>
    public void QueueEntityEvent(Entity entity, EntityEvent entityEvent)
    {
        eventQueue.Add(new KeyValuePair<Entity, EntityEvent>(entity, entityEvent));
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
        for (int i = 0; i < createQueue.Count; i++)
        {
            if (!createQueue[i].isDestroyed)
            {
                createQueue[i].CreateRender();
            }
        }
        createQueue.Clear();

        // Events queued while dispatching (a render acting on its entity) go out in the same pass.
        for (int i = 0; i < eventQueue.Count; i++)
        {
            EntityEvent entityEvent = eventQueue[i].Value;
            if (eventQueue[i].Key.TryGetRender(out EntityRender entityRender))
            {
                entityRender.ProcessEvent(entityEvent);
            }
            entityEvent.Release();
        }
        eventQueue.Clear();

        // POSITION is set each time the entity moves; ANIMATION stays set by the entity for as long
        // as it animates.
        if (Game.instance != null)
        {
            updateEntities.Clear();
            foreach (Entity entity in Game.instance.GetAllEntities())
            {
                if (entity.dirtyTypes != EntityDirtyType.NONE && entity.GetRender() != null)
                {
                    updateEntities.Add(entity);
                }
            }
            foreach (Entity entity in updateEntities)
            {
                if (entity.TryGetRender(out EntityRender entityRender))
                {
                    entityRender.CustomUpdate();
                }
                entity.UnsetDirty(EntityDirtyType.POSITION);
            }
        }

        if (hideQueue.Count == 0) return;

        foreach (Entity entity in hideQueue)
        {
            entity.DestroyRender();
        }
        hideQueue.Clear();
    }
}
