using System;
using Xunit;

namespace Game.Tests
{
	public class IAPStoreTests
	{
		[Fact]
		public void TheEvraNixModuleOffersThePaymentServicesProductsAndPassesOnItsRefusal()
		{
			// The variable is set for this test only. It is cleared in finally so later tests do
			// not see it.
			Environment.SetEnvironmentVariable("UNITY_PLATFORM", "WindowsPlayer");
			try
			{
				// Calls is static and shared, so it is emptied before the run.
				StandIn.Store.Calls.Clear();
				IAPStore.Example example = new IAPStore.Example();
				example.Run(new[] { "com.zaltarix.darma.j5", "com.zaltarix.darma.j30", "com.zaltarix.darma.j1" });
				Assert.Equal(new[] { "product com.zaltarix.darma.j5 120 JPY", "product com.zaltarix.darma.j30 610 JPY", "product com.zaltarix.darma.j1 not available",
					"purchase of com.zaltarix.darma.j5 refused: UserCancelled" }, example.Lines);
				Assert.Equal(new[] { "products com.zaltarix.darma.j5,com.zaltarix.darma.j30,com.zaltarix.darma.j1", "purchase com.zaltarix.darma.j5" }, StandIn.Store.Calls);
			}
			finally
			{
				Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
			}
		}
	}
}
