using System;
using System.Collections.Generic;

namespace WURFL.Commons
{
	internal static class Collections
	{
		/// <param name="collection">collection of elements</param>
		/// <param name="match">filtering criteria</param>
		/// <returns>the first found element that meets the input filtering criterion </returns>
		public static T Find<T>(ICollection<T> collection, Predicate<T> match)
		{
			T singleItem = default(T);

			foreach (var individualItem in collection)
			{
				// Check search criterion
				if (match(individualItem))
				{
					singleItem = individualItem;
					break;

				}
			}
			return singleItem;
		}

		/// <param name="userAgentsSet">collection of elements</param>
		/// <param name="match">filtering criteria</param>
		/// <returns>a subset of elements meeting the match criteria</returns>
		public static
			ICollection<T> Select<T>(IEnumerable<T> userAgentsSet, Predicate<T> match)
		{
			IList<T> matchingCollection = new List<T>();
			foreach (var individualItem in userAgentsSet)
			{
				if (match(individualItem))
				{
					matchingCollection.Add(individualItem);

				}
			}

			return matchingCollection;
		}

		/// <summary>
		/// method checks the existence of an element in a collection, using a match function
		/// </summary>
		/// <param name="collections">collection of elements</param>
		/// <param name="match">filtering criteria</param>
		/// <returns>TRUE if the element is found</returns>
		public static bool Exist<T>(IEnumerable<T> collections, Predicate<T> match)
		{

			var elementExist = false;
			foreach (var element in collections)
			{
				if (match(element))
				{
					elementExist = true;
					break;
				}
			}
			return elementExist;
		}

        /// <summary>
        ///  Add all the elements of the collection two into the collection one
        /// </summary>
        /// <param name="one">collection of elements of type T where the second collection will be added.</param>
        /// <param name="two">collection of element of type T to add</param>
        /// <returns>collection one extended with all the elements of collection two</returns>
        internal static ICollection<T> AddAll<T>(ICollection<T> one, ICollection<T> two)
        {
            ICollection<T> result = new List<T>(one);
            foreach (T e in two)
            {
                result.Add(e);
            }
            return result;
        }
	}
}
