// Stand-in for the app store's billing service (the real-money purchase of episodes). No payment is ever taken:
// Purchase answers unpaid, unless a test sets Paid; a paid answer is handed to the Purchased listeners.
using System;

public static class Billing
{
	public static bool Paid;
	public static event Action<int> Purchased;

	public static bool Purchase( int nProduct )
	{
		if ( Paid && Purchased != null ) Purchased( nProduct );
		return Paid;
	}
}
