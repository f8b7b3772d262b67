// Stand-in for the social plugins' network identifiers.
public enum SocialNet
{
	SOC_NET_NONE
}
