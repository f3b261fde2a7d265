/// <summary>
/// Two kinds of passenger: a normal one or a rascal.
/// </summary>
public enum PassengerType {
	NORMAL,
	RASCAL
}
