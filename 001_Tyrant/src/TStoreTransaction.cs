/// <summary>
/// Store purchase kinds: pack for gold, pack for tokens, promo item.
/// </summary>
public enum TStoreTransaction
{
	PackGold,
	PackTokens,
	PromoItem
}
