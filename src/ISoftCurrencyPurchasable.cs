/// <summary>
/// Anything priced in soft (silver) currency.
/// </summary>
public interface ISoftCurrencyPurchasable
{
	int getSoftPrice();
}
