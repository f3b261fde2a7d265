// Values go down as mood gets worse (PassengerStatusNode.updateMoodState).
public enum PassengerMoodState {
	ANGRY = 1,
	NEUTRAL = 2,
	HAPPY = 3
}
