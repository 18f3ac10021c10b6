/// <summary>
/// Marker pinned 0.8 units above a fixed point given to Init. It is registered with GameUI while
/// active, and each CustomUpdate reapplies the same world position.
/// </summary>
public class InWorldPrompterOverlayUI: InWorldOverlayUI {
	private UnityEngine.Vector3 pos;

	public void Init(UnityEngine.Vector3 pos) {
		this.pos = pos;
	}

	public override void Activate() {
		GameUI.instance.AddActiveInWorldOverlay(this);
		
		base.Activate();
	}

	public override void Deactivate() {
		GameUI.instance.RemoveActiveInWorldOverlay(this);
		
		base.Deactivate();
	}

	public override void CustomUpdate() {
		base.CustomUpdate();
		
		this.SetPosition(pos + new UnityEngine.Vector3(0f, 0.8f, 0f));
	}
}
