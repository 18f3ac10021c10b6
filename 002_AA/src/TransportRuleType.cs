/// <summary>
/// Kinds of transport rule on a flag or vehicle stop.
/// </summary>
public enum TransportRuleType
{
	BLACKLIST_FULL,
	BLACKLIST_EXCEPTSTORAGE,
	WHITELIST_FULL,
	WHITELIST_ONLY_STORAGE
}
