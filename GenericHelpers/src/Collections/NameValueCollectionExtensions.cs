/*
 * Extension methods that flatten a NameValueCollection. ToPairs gives one pair per key holding
 * that key's combined value, and ToILookup gives one element per separate value, grouped under its
 * key. Both throw on a null collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GenericHelpers.Collections
{
	public static class NameValueCollectionExtensions
	{
		public static List<KeyValuePair<string, string>> ToPairs(
			this System.Collections.Specialized.NameValueCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
            return (from string key in collection select new KeyValuePair<string, string>(key, collection[key])).ToList();
		}

		public static System.Linq.ILookup<string, string> ToILookup(
			this System.Collections.Specialized.NameValueCollection collection)
		{
			if (collection == null)
			{
				throw new ArgumentNullException("collection");
			}
			// The ?? guard turns a null value array into an empty one, so such a key adds no
			// lookup elements instead of throwing.
			return (from string s in collection from string t in (collection.GetValues(s) ?? new string[0]) select new { Key = s, Value = t }).ToLookup(p => p.Key, p => p.Value);
		}
	}
}
