/*
 * Lists war-bond products, reports payment state, buys one by identifier and refreshes the list.
 */
using System.Collections.Generic;

public interface IPurchaseManager
{
	List<WarBondData> Items { get; }
	bool IsTransactionPending { get; }
	bool CanMakePayments { get; }

	void Purchase(string identifier);
	void RefreshItems();
}
