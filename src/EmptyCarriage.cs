/*
 * Keeps an empty carriage lined up with the passenger in front of it, copying that passenger's
 * direction at start and forcing the Idle state while movement is paused.
 */
using System.Xml.Serialization;

using UnityEngine;
using PathologicalGames;

public class EmptyCarriage : MovableCharacter {

    public override void Start()
    {
        base.Start();
        if(frontPassenger != null)
        {
            currDirection = frontPassenger.getCurrDirection();
        }
    }

    protected override void Update()
    {
        //hit the brakes! can't move! all these stage restrictions!
        if (pauseMovement)
        {
            characterState = CharacterState.Idle;
            return;
        }
    }
}
