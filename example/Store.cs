using System;
using Cyvora.CLRxLint.Attrs;

[assembly: CheckedExceptions(typeof(Shop.OrderError))]

namespace Shop
{
	// ****************
	// OrderError
	// ****************

	// Purpose: An order cannot be placed
	public class OrderError : ApplicationException
	{
		public OrderError(string msg) : base(msg) {}
	}

	public class Store
	{
		private int stock = 10;

		[Throws(typeof(OrderError))]
		public void Place(int count)
		{
			if (count > stock)
				throw new OrderError("Out of stock.");
			stock -= count;
		}

		// Catches the error around the call.
		public bool TryPlace(int count)
		{
			try
			{
				Place(count);
				return true;
			}
			catch (OrderError)
			{
				return false;
			}
		}

		// Declares the error and passes it on.
		[Throws(typeof(OrderError))]
		public void PlaceTwice(int count)
		{
			Place(count);
			Place(count);
		}

		// Neither catches nor declares it: clrxlint reports this call.
		public void PlaceOne()
		{
			Place(1);
		}
	}
}
