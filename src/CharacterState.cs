// Member names are played as Animator state names (MovableCharacter.playAnimation).
public enum CharacterState {
	Idle,
	Move,
	StandingMove
}
