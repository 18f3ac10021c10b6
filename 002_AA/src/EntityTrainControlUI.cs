/// <summary>
/// Shows a train's status and progress, with buttons to advance it to the next station or to pause
/// and resume it. The buttons are wired in AddListeners, and each records a user command rather
/// than changing the train directly. Refresh redraws the status text, swaps the pause and resume
/// buttons and sizes the progress bar.
/// </summary>
public class EntityTrainControlUI : EntitySubInfoUI
{
	public UnityEngine.UI.Text statusLbl;
	public UnityEngine.UI.Button advanceBtn;
	public UnityEngine.UI.Button pauseBtn;
	public UnityEngine.UI.Button resumeBtn;
	public UnityEngine.UI.RawImage progressBar;

	Train train;

	/// <summary>
	/// Full width of the progress bar; a progress of 0.5 gives 145.
	/// </summary>
	float maxWidth = 290;
	public void Init( Train train )
	{
		this.train = train;
		Refresh();
		Open();
	}
	protected override void AddListeners()
	{
		advanceBtn.onClick.AddListener(OnAdvance);
		pauseBtn.onClick.AddListener(OnPause);
		resumeBtn.onClick.AddListener(OnResume);
	}
	protected override void RemoveListeners()
	{
		advanceBtn.onClick.RemoveListener(OnAdvance);
		pauseBtn.onClick.RemoveListener(OnPause);
		resumeBtn.onClick.RemoveListener(OnResume);
	}
	void OnAdvance()
	{
		Game.instance.RecordUserCommand(new AdvanceTrainStationUserCommand(train), Player.me);
	}
	void OnPause()
	{
		Game.instance.RecordUserCommand(new ChangeTrainControlStateUserCommand(train, Train.ControlState.DISABLED), Player.me);
	}
	void OnResume()
	{
		Game.instance.RecordUserCommand(new ChangeTrainControlStateUserCommand(train, Train.ControlState.ACTIVE), Player.me);
	}

	public override void Refresh()
	{
		statusLbl.text = train.GetStatus();
		// Exactly one of pause and resume is visible: pause while ACTIVE, resume in any other
		// state.
		pauseBtn.gameObject.SetActive(train.controlState == Train.ControlState.ACTIVE);
		resumeBtn.gameObject.SetActive(train.controlState != Train.ControlState.ACTIVE);
		var progress = train.GetProgress();
		progressBar.rectTransform.sizeDelta = new UnityEngine.Vector2(maxWidth * progress, progressBar.rectTransform.sizeDelta.y);
	}

	public override void Close()
	{
		base.Close();
		// Dropped after base.Close so the panel keeps no train reference.
		train = null;
	}
}
