/// <summary>
/// Four stats, COMFORT through SERVICE, numbered 0 to 3 in declared order.
/// </summary>
public enum UpgradeStat {
	COMFORT,
	CAPACITY,
	STAMINA,
	SERVICE
}
