/*
 * Lets the player hover over and click one of a given set of selectable entities. SetEntities
 * decides which entities can be picked and marks them. Each frame, Update finds the entity under
 * the pointer: first a rendered entity, then a floor occupier, then an environment occupier from
 * the set. Hover changes are sent to the entities and to listeners, and a click on a hovered
 * entity plays a sound and raises onEntitySelected.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System;

public class InputSelectEntityState : InputBaseState
{
    public static event Action<Entity, bool> onEntityHoverChanged;
    public static event Action<Entity> onEntitySelected;
    public static event Action<Entity, bool> onEntitySelectedChanged;

    private EntityRender currentEntityRender;

    private Entity currentEntity;

    HashSet<Entity> entitiesHash = new HashSet<Entity>();
    HashSet<Entity> existingEntityHash = new HashSet<Entity>();

    public InputSelectEntityState(InputManager.InputMode inputMode, bool isDebug) : base(inputMode, isDebug)
    {

    }

    public override void Exit()
    {
        // Clears the selectable and hover markers on every entity in the set before leaving.
        foreach (Entity entity in this.entitiesHash)
        {
            entity.AddEvent(EntityEvent.Type.Selectable, 0);
            entity.AddEvent(EntityEvent.Type.SelectableHover, 0);
        }
        this.entitiesHash.Clear();
        this.currentEntity = null;
        base.Exit();
    }

    public override void UnInitGame()
    {
        base.UnInitGame();

        // Forgets the entities without sending them any events.
        this.entitiesHash.Clear();
        this.currentEntity = null;
    }


    public override void OnLeftMouseDown()
    {
        // Clicks do nothing unless an entity is hovered, and Update only allows hovering over
        // entities in the selectable set.
        if (this.currentEntity != null)
        {
            MasterAudio.PlaySoundAndForget(AudioManager.instance.selectEntitySFX);

            if (onEntitySelected != null)
            {
                onEntitySelected(this.currentEntity);
            }
        }
    }



    public override InputManager.TerrainHitMode GetTerrainHitMode()
    {
        return InputManager.TerrainHitMode.BOTH;
    }

    // Set Entity States
    public void SetEntities(List<Entity> selectableEntities)
    {
        // Passes an empty set, so every entity is marked selectable but none as selected.
        this.existingEntityHash.Clear();
        this.SetEntities(selectableEntities, this.existingEntityHash);
    }

    public void SetEntities(List<Entity> selectableEntities, HashSet<Building> selectedBuildingHash)
    {
        this.existingEntityHash.Clear();

        if (selectedBuildingHash != null)
        {
            // The given buildings are marked as already selected.
            foreach (Building building in selectedBuildingHash)
            {
                this.existingEntityHash.Add(building);
            }
        }

        this.SetEntities(selectableEntities, this.existingEntityHash);

    }

    public void SetEntities(List<Entity> selectableEntities, HashSet<Entity> selectedEntityHash)
    {
        // Replaces the selectable set. Previous entities get Selectable 0, and new ones get 2 if
        // they are in selectedEntityHash, otherwise 1.
        foreach (Entity entity in this.entitiesHash)
        {
            entity.AddEvent(EntityEvent.Type.Selectable, 0);
        }
        this.entitiesHash.Clear();

        foreach (Entity entity in selectableEntities)
        {
            entity.AddEvent(EntityEvent.Type.Selectable, selectedEntityHash.Contains(entity) ? 2 : 1);
            this.entitiesHash.Add(entity);
        }
    }

    // Logic
    private Entity GetCurrentEntity()
    {
        // A rendered entity takes precedence, then the layer's occupier, then an environment
        // occupier on the layer that is in the selectable set.
        if (this.currentEntityRender != null)
        {
            return this.currentEntityRender.entity;
        }
        else if (this.currentFloorTileLayer != null)
        {
            if (this.currentFloorTileLayer.occupier != null)
            {
                return this.currentFloorTileLayer.occupier;
            }
            else if (this.entitiesHash != null)
            {
                Entity entity;
                if (this.currentFloorTileLayer.HasEnvironmentOccupier(this.entitiesHash, out entity))
                {
                    return entity;
                }
            }
        }

        return null;
    }

    public override void Update()
    {
        Entity oldEntity = this.currentEntity;

        this.GetEntityRenderAtInputPosition(out this.currentEntityRender);

        this.currentEntity = this.GetCurrentEntity();

        // Anything outside the selectable set, including null, counts as no hover.
        if (!this.entitiesHash.Contains(this.currentEntity))
        {
            this.currentEntity = null;
        }

        // Acts only on a change. The new entity gets SelectableHover 1 and a true event first,
        // then the old one gets 0 and a false event.
        if (oldEntity != this.currentEntity)
        {
            if (this.currentEntity != null)
            {
                this.currentEntity.AddEvent(EntityEvent.Type.SelectableHover, 1);

				if (InputSelectEntityState.onEntityHoverChanged != null)
				{
					InputSelectEntityState.onEntityHoverChanged(this.currentEntity, true);
				}
            }

            if (oldEntity != null)
            {
                oldEntity.AddEvent(EntityEvent.Type.SelectableHover, 0);

				if (InputSelectEntityState.onEntityHoverChanged != null)
				{
					InputSelectEntityState.onEntityHoverChanged(oldEntity, false);
				}
            }
        }
    }
}
