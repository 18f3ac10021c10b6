using TMPro;
using UnityEngine;

/// <summary>
/// The tooltip that follows the pointer over the map: a hovered entity's name, a grid coordinate,
/// or the sculpt tool's mode with a hint (INVALID_SCULPT shows why the tile can't be sculpted).
/// </summary>
public class Tooltip2UI : MonoBehaviour
{
    public enum State
    {
        DEFAULT,
        SCULPT,
        INVALID_SCULPT
    }

    public static Tooltip2UI instance;

    public GameObject contentGrp;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI messageLbl;
    public Color defaultTitleCol = Color.white;
    public Color invalidTitleCol = Color.red;
    /// <summary>
    /// Screen offset from the pointer, so the tooltip doesn't sit under it.
    /// </summary>
    public Vector2 pointerOffset = new Vector2(16f, -16f);

    public State state { get; private set; }
    public Entity entity { get; private set; }
    public bool isActive { get; private set; }

    /// <summary>
    /// The entity's name is read again every frame while shown (a growing field changes it).
    /// </summary>
    private bool isLive;

    void Awake()
    {
        instance = this;
        contentGrp.SetActive(false);
    }

    public void Activate(string title, State state)
    {
        Show(null, title, "", state, false);
    }

    public void Activate(Entity entity, State state, string message, bool isLive)
    {
        Show(entity, entity.GetName(), message, state, isLive);
    }

    public void Activate(InputSculptState.SculptMode sculptMode, State state, string message)
    {
        Show(null, I2.Loc.LocalizationManager.GetTranslation("Sculpt_" + sculptMode), message, state, false);
    }

    private void Show(Entity entity, string title, string message, State state, bool isLive)
    {
        this.entity = entity;
        this.state = state;
        this.isLive = isLive;
        titleLbl.text = title;
        titleLbl.color = state == State.INVALID_SCULPT ? invalidTitleCol : defaultTitleCol;
        messageLbl.text = message;
        messageLbl.gameObject.SetActive(!string.IsNullOrEmpty(message));
        isActive = true;
        contentGrp.SetActive(true);
        FollowPointer();
    }

    public void Deactivate()
    {
        isActive = false;
        entity = null;
        contentGrp.SetActive(false);
    }

    private void FollowPointer()
    {
        transform.position = Input.mousePosition + (Vector3)pointerOffset;
    }

    void LateUpdate()
    {
        if (!isActive)
        {
            return;
        }
        if (isLive && entity != null)
        {
            titleLbl.text = entity.GetName();
        }
        FollowPointer();
    }
}
