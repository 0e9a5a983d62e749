/// <summary>
/// The hard (gold) currency account that Payments credits and debits.
/// </summary>
public interface IGoldCurrencyManager
{
	string CurrencyIdentifier { get; }
	int getBalance();
	bool DebitBalance(int gold);
	void CreditBalance(int gold);
}
