/// <summary>
/// Lists a single social network, Facebook, which has the value zero.
/// </summary>
public enum SocialNetwork {
	FACEBOOK
}
