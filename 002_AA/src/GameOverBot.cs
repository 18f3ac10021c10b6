using UnityEngine;

/// <summary>
/// The bot that the game-complete screens show (GameRender's bot camera films it): it cheers for a
/// win and droops for a loss, wears the player's colour, and in top-player state (an economic
/// scenario won at the top) holds up its badge.
/// </summary>
public class GameOverBot : MonoBehaviour
{
    public Animator animator;
    public Renderer[] colourisedRenderers;
    public GameObject topPlayerGrp;

    public bool isWinner { get; private set; }
    public bool isTopPlayer { get; private set; }
    public PlayerColourId colourId { get; private set; }

    private MaterialPropertyBlock propertyBlock;

    public void SetState(bool isWinner, bool isTopPlayer = false)
    {
        this.isWinner = isWinner;
        this.isTopPlayer = isTopPlayer;
        animator.SetBool("isWinner", isWinner);
        animator.SetBool("isTopPlayer", isTopPlayer);
        topPlayerGrp.SetActive(isTopPlayer);
    }

    public void SetColour(PlayerColourId colourId)
    {
        this.colourId = colourId;
        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();
        }
        propertyBlock.Clear();
        propertyBlock.SetColor("_Color", colourId.ToColour());
        foreach (Renderer colourisedRenderer in colourisedRenderers)
        {
            colourisedRenderer.SetPropertyBlock(propertyBlock);
        }
    }
}
