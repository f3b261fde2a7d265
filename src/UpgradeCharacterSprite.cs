/*
 * Switches the character and carriage animators to the Move state whenever this object is enabled;
 * on disable, only the carriage animator returns to Idle. State names come from CharacterState
 * values converted to strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCharacterSprite : MonoBehaviour
{
    //Inspector References: ---------------------------
    public Image character;
    public Image carriage;

    public Animator characterAnimator;
    public Animator carriageAnimator;

    public AvatarAnimator characterAnimatorController;
    public CarriageAnimator carriageAnimatorController;

    void Start()
    {
    }

    private void OnEnable()
    {
        this.characterAnimator.Play(CharacterState.Move.ToString());
        this.carriageAnimator.Play(CharacterState.Move.ToString());
    }


    private void OnDisable()
    {
        this.carriageAnimator.Play(CharacterState.Idle.ToString());
    }


    void Update()
    {

    }
}
