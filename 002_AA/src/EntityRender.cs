/*
 * Base renderer for one game entity. It binds to the entity at creation, turns entity events into
 * virtual hooks that subclasses override, and handles visibility and a lazily created selection
 * outline. ProcessEvent returns true for the events it handles, so a subclass can try the base
 * first and handle only the rest itself. In the map editor, creation also swaps the colliders on
 * child mesh renderers for mesh colliders. Reset clears the entity and destroys the outline so the
 * object can be reused.
 */
using UnityEngine;

public class EntityRender : BaseMonoBehaviour
{
	public enum OutlineMode
	{
		SELECT,
		SELECTED,
		REMOVE,
		GAME_SELECT_HOVER,
		VALID_SELECTION,
		VALID_SELECTION_HOVER,
	}

	/// <summary>
	/// Shared by every renderer; it starts null, so it must be assigned before any subclass writes
	/// colours through it.
	/// </summary>
	public static MaterialPropertyBlock propertyBlock = null;

	public Entity entity { get; private set; }
	private int uid;
	
	public Transform inWorldOverlayTfm;
	
	//* Follow
	[Header("Follow")]
	public Transform followTfm;
	
	public static int constructorCount = 0;
	public static int destructorCount = 0;
	
	private Outline outline;

	public virtual void ProcessChildren()
	{
	}

	public virtual void OnCreation(Entity entity)
	{
		this.entity = entity;
		uid = entity.uid;

		if (Game.instance.mode == Game.Mode.MAP_EDITOR)
		{
			OnScenarioCreation();
		}
	}

	protected virtual void OnScenarioCreation()
	{
		//* Convert colliders to mesh colliders
		MeshRenderer[] meshRenders = GetComponentsInChildren<MeshRenderer>();
		int count = meshRenders.Length;

		// Walks the renderers backwards, destroying any existing collider and adding a
		// MeshCollider to the same object.
		while (count-- > 0)
		{
			Collider prevCollider = meshRenders[count].GetComponent<Collider>();
			if (prevCollider != null)
			{
				Destroy(prevCollider);
			}

			meshRenders[count].gameObject.AddComponent<MeshCollider>();
		}

		ApplyDarkness(1f);
	}
	
	public virtual void Reset()
	{
		entity = null;

		if (outline != null)
		{
			Destroy(outline);
		}
	}
	
	public override bool Equals(object other)
	{
		return base.Equals(other);
	}
	
	public virtual Vector3 GetInWorldOverlayPosition()
	{
		if (inWorldOverlayTfm != null)
			return inWorldOverlayTfm.position;

		return transform.position;
	}
	
	private void SetVisibility(bool isVisible)
	{
		// A destroyed entity stays hidden even when the event asks to show it.
		if (isVisible && !entity.isDestroyed)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	protected void OnFogOfWarUpdated(int opacityId)
	{
		// The event carries the opacity type as an int, which is cast back to the enum here.
		ApplyDarkness(FloorTileLayerRender.GetEntityOpacityValue((FloorTileLayerRender.OpacityType)opacityId));
	}
	
	protected void OnFogOfWarUpdated(FloorTileLayerRender.OpacityType opacityId)
	{
		ApplyDarkness(FloorTileLayerRender.GetEntityOpacityValue(opacityId));
	}
	
	public virtual bool ApplyDarkness(float factor)
	{
		return true;
	}
	
	public virtual void SetValid()
	{
	}
	
	public virtual void SetInvalid()
	{
	}

	public virtual Vector3 GetTransformPoint(Vector3 pos)
	{
		return transform.TransformPoint(pos);
	}

	public virtual void OnUpdateGameSpeed(int gameSpeed)
	{
	}
	
	protected virtual void OnSelectableUpdated(int infoId)
	{
	}
	
	protected virtual void OnSelectableHover(bool isHover)
	{
	}

	protected virtual void OnDestroyHover(bool isHover)
	{
		ToggleOutline(isHover, OutlineMode.REMOVE);
	}

	protected virtual void OnChangeColour()
	{
	}
	
	public virtual bool ProcessEvent(EntityEvent entityEvent)
	{
		switch (entityEvent.type)
		{
			case EntityEvent.Type.StateChange: OnEventStateChange(); return true;
			
			case EntityEvent.Type.EntityFogOfWarUpdated: OnFogOfWarUpdated(entityEvent.targetInt); return true;
			// A targetInt of 1 means show; any other value hides.
			case EntityEvent.Type.EntityToggleVisibility: SetVisibility(entityEvent.targetInt == 1); return true;
			
			case EntityEvent.Type.OnCreation: OnEventCreation(); return true;
			case EntityEvent.Type.PositionUpdated: OnPositionUpdated(); return true;
			case EntityEvent.Type.TempPositionUpdated: OnTempPositionUpdated(); return true;
			// Hiding is queued on GameRender with the entity rather than done here.
			case EntityEvent.Type.EntityDestroyed: GameRender.instance.QueueEntityRenderHide(entity); return true;
			
			case EntityEvent.Type.Selectable: OnSelectableUpdated(entityEvent.targetInt); return true;
			case EntityEvent.Type.SelectableHover: OnSelectableHover(entityEvent.targetInt == 1); return true;
			case EntityEvent.Type.DestroyHover: OnDestroyHover(entityEvent.targetInt == 1); return true;
			
			case EntityEvent.Type.PlayerChangeColour: OnChangeColour(); return true;
		}
		
		return false;
	}

	protected virtual void OnEventCreation() { }
	
	protected virtual void OnPositionUpdated() { }

	protected virtual void OnTempPositionUpdated() { }

	protected virtual void OnEventStateChange() { }
	
	
	//* Outline
	public void ToggleOutline(bool isOn, OutlineMode mode = OutlineMode.SELECT)
	{
		// The Outline component is added on first use to the object from GetOutlineGameObject, and
		// nothing is drawn if that object is null. Later calls reuse the component and only change
		// its colour: red for REMOVE, green for VALID_SELECTION_HOVER and white otherwise.
		if (isOn)
		{
			if (outline == null)
			{
				GameObject goRef = GetOutlineGameObject();

				if (goRef == null)
				{
					return;
				}

				outline = goRef.AddComponent<Outline>();

				outline.OutlineMode = Outline.Mode.OutlineVisible;
				outline.OutlineWidth = 4f;
			}
			
			if (mode == OutlineMode.SELECT)
			{
				outline.OutlineColor = Color.white;
			}
			else if (mode == OutlineMode.SELECTED)
			{
				outline.OutlineColor = Color.white;
			}
			else if (mode == OutlineMode.REMOVE)
			{
				outline.OutlineColor = Color.red;
			}
			else if (mode == OutlineMode.GAME_SELECT_HOVER)
			{
				outline.OutlineColor = Color.white;
			}
			else if (mode == OutlineMode.VALID_SELECTION)
			{
				outline.OutlineColor = Color.white;
			}
			else if (mode == OutlineMode.VALID_SELECTION_HOVER)
			{
				outline.OutlineColor = Color.green;
			}
			
			outline.forceUpdate = true;
			
			return;
		}
		
		//* Disable
		if (outline != null)
		{
			// Turning the outline off destroys the component, so the next ToggleOutline(true) adds
			// a fresh one with width 4.
			Destroy(outline);
		}
	}

	protected virtual GameObject GetOutlineGameObject()
	{
		return gameObject;
	}
	
	public void Log(string message)
	{
		Log("", message);
	}

	public void Log(string tag, string message)
	{
		// With tag "Path", uid 12 and message "done", the line is "#Path RN#", then the entity
		// type, then "[12] done"; an empty tag drops the prefix.
		Debug.Log((tag.Length > 0 ? "#" + tag + " RN#" : "") + entity.type + "[" + entity.uid + "] " + message);
	}
	
	public virtual bool CustomUpdate()
	{
		return true;
	}

	[ContextMenu("Force Select")]
	public void ForceSelect()
	{
		GameUI.instance.SelectEntity(entity);
	}

	[ContextMenu("Go To")]
	public void GoTo()
	{
		CameraManager.instance.CentreOnWorldPosition(transform.position);
	}
}
