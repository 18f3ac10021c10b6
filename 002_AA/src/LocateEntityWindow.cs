/*
 * Asks for a numeric entity uid. On a match it moves the camera, selects the entity and closes;
 * otherwise it shows the error text and stays open. Enter and the OK button both submit.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LocateEntityWindowParams : WindowParams
{

}
public class LocateEntityWindow : ProjectRomeWindow
{
    public TMP_InputField nameIpt;
    public GameObject errorGrp;
    public TextMeshProUGUI errorLbl;

    private bool TrySubmit(out string resultStr)
    {
        resultStr = "";

        // The input is trimmed before parsing, so " 42 " works, while "abc" or an empty field
        // gives the invalid-input message.
        if (int.TryParse(nameIpt.text.Trim(), out var uid) == false)
        {
            resultStr = "Invalid input";
            return false;
        }

        var entity = Game.instance.GetEntityByUId<Entity>(uid);
        if (entity == null)
        {
            resultStr = $"Could not find entity with uid: {uid}";
            return false;
        }

        // The camera first goes to the headquarters position, then centres on the entity once it
        // is selected.
        CameraManager.instance.GoToSafeHeadquartersPos();
        GameUI.instance.SelectEntity(entity);
        CameraManager.instance.CentreOnFloorPosition(entity, 0.35f);
        return true;
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        errorGrp.SetActive(false);
        // Focuses the input field so the player can type right away.
        EventSystem.current.SetSelectedGameObject(nameIpt.gameObject);
        return base.ProcessOpen(parameters);
    }

    void CustomClose()
    {
        CloseSelf();
    }

    protected override void Update()
    {
        base.Update();
        // Uses key up, so one press of Return submits once.
        if (Input.GetKeyUp(KeyCode.Return))
        {
            RunSubmit();
        }
    }

    private void RunSubmit()
    {
        if (TrySubmit(out var resultStr))
        {
            //success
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
