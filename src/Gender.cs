// Same order as Passenger.Gender, so a numeric cast between the two keeps the sex.
public enum Gender {
	FEMALE,
	MALE
}
