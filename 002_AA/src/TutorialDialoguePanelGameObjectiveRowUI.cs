/*
 * A pooled row that shows one game objective, with a tick that follows the objective's completion.
 * Init must run before Activate, because Activate subscribes to the objective's onComplete and
 * onUncomplete events. Deactivate unsubscribes and drops the objective before the row returns to
 * the pool.
 */
using DarkTonic.MasterAudio;
using I2.Loc;
using TMPro;
using UnityEngine;

public class TutorialDialoguePanelGameObjectiveRowUI : AssetPoolItem {
  #region attributes + fields
  // audio
  [SoundGroup]
  public string tickCompleteSFX;

  // components
  public GameObject tickGrp;
  public TextMeshProUGUI titleLbl;
  #endregion

  public void Init(GameObjective gameObjective) {
    this.gameObjective = gameObjective;

    titleLbl.text = Lexicon.GetTutorialDialogue(gameObjective.dialogueId).ParseGameText();
    // The initial state is set without sound. The tick sound plays only on a later completion
    // event.
    tickGrp.SetActive(gameObjective.isComplete);
  }

  public override void Activate() {
    base.Activate();
    gameObjective.onComplete += GameObjective_onComplete;
    gameObjective.onUncomplete += GameObjective_onUncomplete;
  }

  public override void Deactivate() {
    gameObjective.onComplete -= GameObjective_onComplete;
    gameObjective.onUncomplete -= GameObjective_onUncomplete;
    // With the reference cleared, a reused row must get a new objective through Init before it is
    // activated.
    gameObjective = null;

    base.Deactivate();
  }

  #region event handling
  private void GameObjective_onComplete() {
    MasterAudio.PlaySoundAndForget(tickCompleteSFX);
    tickGrp.SetActive(true);
  }

  private void GameObjective_onUncomplete() {
    tickGrp.SetActive(false);
  }
  #endregion

  #region data fields
  private GameObjective gameObjective;
  #endregion
}
