/*
 * Carries the kind of list change and, for moves and additions, the new and old positions; both
 * indexes stay 0 for the one-argument constructor.
 */
using System;

namespace Pelridex.Contacts.WinComponents
{
	public class OrderedListChangedEventArgs : EventArgs
	{
		public OrderedListChangedType ListChangedType { get; private set; }
		public int NewIndex { get; private set; }
		public int OldIndex { get; private set; }

		public OrderedListChangedEventArgs(OrderedListChangedType listChangedType)
		{
			ListChangedType = listChangedType;
		}

		public OrderedListChangedEventArgs(OrderedListChangedType listChangedType, int newIndex, int oldIndex)
		{
			ListChangedType = listChangedType;
			NewIndex = newIndex;
			OldIndex = oldIndex;
		}


	}
}
