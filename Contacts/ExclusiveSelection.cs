using System.Collections;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Select Group (String) members with mutually exclusive membership, used in selecting recipents for emailing, in which case
	/// the recipents can be To, CC and BCC.
	/// </summary>
	public class ExclusiveSelection
	{
		/// <summary>
		/// Both lists are held by reference, so moves change the caller's lists directly.
		/// </summary>
		IList leftList;
		IList rightList;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fullList">All member can be selected</param>
		/// <param name="leftList">List of string with index same as fullList.</param>
		/// <param name="rightList">List of string with index same as fullList.</param>
		public ExclusiveSelection(IList fullList, IList leftList, IList rightList)
		{
			this.leftList = leftList;
			this.rightList = rightList;

			// Left starts as every item of fullList not already in right, appended after anything
			// left already holds; the item order of fullList is kept.
			foreach (object uri in fullList)
			{
				if (!rightList.Contains(uri)) leftList.Add(uri);
			}
		}

		/// <summary>
		/// Move items in the right List to the corresponding items in left List
		/// </summary>
		/// <param name="index">Index of the item to be moved</param>
		public void MoveToRight(int index)
		{
			// A negative index, such as -1 when nothing is selected, does nothing; an index past
			// the end throws.
			if (index < 0) return;
			object objToAdd = leftList[index];
			// The item is added before it is removed, so an exception on add leaves it in its
			// source list.
			rightList.Add(objToAdd);
			leftList.RemoveAt(index);
		}

		/// <summary>
		/// Move items in the left List to the corresponding items in right List
		/// </summary>
		/// <param name="index">Index of the item to be moved</param>
		public void MoveToLeft(int index)
		{
			if (index < 0) return;
			object objToAdd = rightList[index];
			leftList.Add(objToAdd);
			rightList.RemoveAt(index);
		}
	}
}
