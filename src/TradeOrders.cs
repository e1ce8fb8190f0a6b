// Values of Storage.TradeOrder; 0 is no order.
public static class TradeOrders
{
	public const int Buy = 1;
	public const int Sell = 2;
	public const int Both = 3;
}
