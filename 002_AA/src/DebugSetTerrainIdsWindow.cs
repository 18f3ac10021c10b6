/*
 * Debug dialog that reads two base terrain ids and two paint ids as integers and passes them to
 * the terrain-painting input state. A Param can prefill the fields on open. OK or releasing Return
 * submits, and the window closes only when the submit succeeds; otherwise it shows the error group
 * with the message from TrySubmit. Skip and close dismiss the dialog without applying anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugSetTerrainIdsWindow : ProjectRomeWindow
{
  public class Param : WindowParams
  {
    public int presetBaseId1;
    public int presetBaseId2;
    public int presetPaintId1;
    public int presetPaintId2;
  }

  public TMP_InputField base1Ipt;
  public TMP_InputField base2Ipt;
  public TMP_InputField paint1Ipt;
  public TMP_InputField paint2Ipt;
  public GameObject errorGrp;
  public TextMeshProUGUI errorLbl;

  /// <summary>
  /// Parses the fields in order and stops at the first failure, so "12a" in Base 1 reports Base 1
  /// and the other fields are never checked; Trim lets " 7 " parse as 7.
  /// </summary>
  private bool TrySubmit(out string resultStr)
  {
    resultStr = "";

    int id1;
    if (!int.TryParse(base1Ipt.text.Trim(), out id1))
    {
      resultStr = "Invalid input - Base 1";
      return false;
    }

    int id2;
    if (!int.TryParse(base2Ipt.text.Trim(), out id2))
    {
      resultStr = "Invalid input - Base 2";
      return false;
    }

    int colorId1;
    if (!int.TryParse(paint1Ipt.text.Trim(), out colorId1))
    {
      resultStr = "Invalid input - Paint 1";
      return false;
    }

    int colorId2;
    if (!int.TryParse(paint2Ipt.text.Trim(), out colorId2))
    {
      resultStr = "Invalid input - Paint 2";
      return false;
    }

    // The ids are applied only when the current input state is the terrain-painting state;
    // otherwise false is returned with resultStr still empty.
    if (InputManager.instance.currentInputState is InputGodPaintTerrainState)
    {
      (InputManager.instance.currentInputState as InputGodPaintTerrainState).SetDebugTerrainIds(id1, id2, colorId1, colorId2);
      return true;
    }

    return false;
  }

  protected override IEnumerator ProcessOpen(WindowParams parameters)
  {
    errorGrp.SetActive(false);

    Param param = parameters as Param;
    // Without a Param the fields keep whatever text they already held.
    if (param != null)
    {
      base1Ipt.text = param.presetBaseId1.ToString();
      base2Ipt.text = param.presetBaseId2.ToString();
      paint1Ipt.text = param.presetPaintId1.ToString();
      paint2Ipt.text = param.presetPaintId2.ToString();
    }

    return base.ProcessOpen(parameters);
  }

  private void CustomClose()
  {
    CloseSelf();
  }

  protected override void Update()
  {
    base.Update();

    if (Input.GetKeyUp(KeyCode.Return))
    {
      RunSubmit();
    }
  }

  private void RunSubmit()
  {
    string resultStr;
    if (TrySubmit(out resultStr))
    {
      CustomClose();
    }
    else
    {
      errorGrp.gameObject.SetActive(true);
      errorLbl.text = resultStr;
    }
  }

  public void ClickOK()
  {
    RunSubmit();
  }

  public void ClickSkip()
  {
    CustomClose();
  }

  public void ClickClose()
  {
    CustomClose();
  }
}
