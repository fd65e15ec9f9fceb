using System;
using System.Collections;
using System.Text;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	#region class LocatorManipulator
	/// <summary>
	/// This class is used to provide all the necessary methods to 
	/// manipulate the locator path(the absolute path or the relative path).
	/// </summary>
	public class LocatorManipulator
	{
		static public char Index_End = ']';

		static public char Index_Start = '[';

		static public string LocatorRoot = "TM:";

		static public char LocatorSeparator = '/';

		/// <summary>
		/// Without a separator the value is returned as it is, even with an index; otherwise this
		/// is the last SplitHierarchies entry, so "a/b[2]" gives "[2]".
		/// </summary>
		static public string GetFinalValue(string value)
		{
			if (value.IndexOf(LocatorSeparator) == -1)
			{
				return value;
			}
			string[] results = SplitHierarchies(value);
			return results[results.Length - 1];
		}

		/// <summary>
		/// To remove the tail of the locator.
		/// </summary>
		/// <param name="locator">
		/// locator should maintain the readonly state during the manipulation.
		/// </param>
		/// <returns></returns>
		static public string RemoveLast(string locator)
		{
			if (locator == string.Empty)
				return locator;
			// Trailing separators are stripped first so "a/b/" behaves like "a/b".
			locator = locator.TrimEnd(LocatorSeparator);
			// A bracket group after the last separator is the tail: "a/b[2]" gives "a/b", "a/b"
			// gives "a", and "b" gives an empty string. Position 0 never counts as a separator or
			// bracket.
			int lastLoctorSeparatorIndex = locator.LastIndexOf( LocatorSeparator );
			int lastIndex_StartIndex = locator.LastIndexOf( Index_Start );
			int lastIndex_EndIndex = locator.LastIndexOf( Index_End );

			// if the last Locator is index string
			if( ( lastIndex_EndIndex > 0)
				&& ( lastIndex_StartIndex > 0 )
				&& ( lastIndex_StartIndex > lastLoctorSeparatorIndex ) )
				locator = locator.Substring( 0, lastIndex_StartIndex );
			else
				locator = ( lastLoctorSeparatorIndex > 0 ? 
					locator.Substring( 0, lastLoctorSeparatorIndex ) : string.Empty );
			
			return locator.TrimEnd(LocatorSeparator);
		}

		/// <summary>
		/// To judge wether the <paramref name="locator"/> contains an index string.
		/// If true, the inner content of the first [] is passed by the indexString parameter, 
		/// if false, indexString is string.Empty.
		/// </summary>
		/// <param name="locator">
		/// locator should maintain the readonly state during the manipulation.
		/// </param>
		/// <returns></returns>
		static public bool ContainsIndexString( string locator, ref string indexString )
		{
			// Uses the first bracket pair; a '[' with no ']' after it makes Substring throw
			// ArgumentOutOfRangeException.
			int startIndex = locator.IndexOf( Index_Start );
			if ( startIndex < 0 )
			{	
				indexString = string.Empty;
				return false;
			}
			int endIndex = locator.IndexOf( Index_End, startIndex );
			indexString = locator.Substring( startIndex + 1, endIndex - startIndex - 1);
			return true;
		}

		/// <summary>
		/// After this operation, the last item of <paramref name="locator"/> is not
		/// an index string. If the last item is not a index string, the parameter
		/// indexString returns string.Empty.
		/// </summary>
		/// <param name="locator">
		/// locator should maintain the readonly state during the manipulation.
		/// </param>
		/// <returns></returns>
		static public string RemoveIndexString( string locator, ref string indexString )
		{
			// Uses the last '[' and returns only the text before it, so anything after the ']' is
			// dropped: "b[2]c" gives "b" with index "2".
			int startIndex = locator.LastIndexOf( Index_Start );
			
			if ( startIndex < 0 )
			{
				indexString = string.Empty;
				return locator;
			}

			int endIndex = locator.IndexOf( Index_End, startIndex );
			indexString = locator.Substring( startIndex + 1, endIndex - startIndex - 1);
			return locator.Substring( 0, startIndex );
		}

		/// <summary>
		/// After this operation, the locator string does not contain any
		/// index strings. acquire all the index strings and put them into 
		/// the ref parameter in sequence.
		/// </summary>
		/// <param name="locator">
		/// locator should maintain the readonly state during the manipulation.
		/// </param>
		/// <param name="indexStrings"></param>
		static public string RemoveAllIndexString(string locator, ref string[] indexStrings)
		{
			
			// index_EndIndex starts at -1 and is incremented each pass to step past the previous
			// ']'; "a[1]/b[2]" gives "a/b" with {"1", "2"}.
			StringBuilder resultsLocatorStr = new StringBuilder();
			int index_StartIndex = -1;
			int index_EndIndex = -1;
            ArrayList arr = new ArrayList();

			do
			{
				index_EndIndex++;

				index_StartIndex = locator.IndexOf( Index_Start, index_EndIndex, locator.Length - index_EndIndex );
				
				if( index_StartIndex >= 0 )
				{
					resultsLocatorStr.Append( locator.Substring( index_EndIndex, index_StartIndex - index_EndIndex ) );
					index_EndIndex = locator.IndexOf( Index_End, index_StartIndex, locator.Length - index_StartIndex );
                    arr.Add(locator.Substring(index_StartIndex + 1, index_EndIndex - index_StartIndex - 1));

				}
				else
				{
					resultsLocatorStr.Append( locator.Substring( index_EndIndex, locator.Length - index_EndIndex ) );
				}
			} while( ( index_StartIndex >= 0 ) && ( index_StartIndex < locator.Length -1 ) && ( index_EndIndex < locator.Length )  );

			indexStrings = (string[])arr.ToArray(typeof(string));
			return resultsLocatorStr.ToString();
		}

		/// <summary>
		/// Split the locator node by node( use LocatorSeparator ). and index strings
		/// are allowed to put together with some node names.
		/// f : f[list_1]/l[list_2]
		/// </summary>
		/// <param name="locator"></param>
		/// <returns></returns>
		static public string[] SplitHierarchies(string locator)
		{
			// A bracketed part yields its name, when non-empty, and then "[index]" as separate
			// entries; empty parts from leading, doubled or trailing separators are skipped.
			string[] results = locator.Split(LocatorSeparator);

            ArrayList arrResults = new ArrayList();
			// Locator node name
			string locatorNodeName = string.Empty;
			// the substring in [] 
			string indexString = string.Empty;

			foreach(string item in results)
			{
				indexString = string.Empty;

				//
				// in this case, there is a index string
				//
				if( ContainsIndexString( item, ref indexString ) )
				{
					locatorNodeName += RemoveIndexString( item, ref indexString );
					if(locatorNodeName != string.Empty)
						arrResults.Add(locatorNodeName);
					locatorNodeName = string.Empty;
					arrResults.Add(Index_Start+indexString+Index_End);
				}
				//
				// in this case, there is not a index string
				//
				else
				{
					locatorNodeName += item;
					if(locatorNodeName != string.Empty)
						arrResults.Add(locatorNodeName);
					locatorNodeName = string.Empty;
				}
			}

			return arrResults.ToArray(typeof(string)) as string[];
		}

		
		public static string CombineIndex(string key, object index)
		{
			// Brackets on the index are trimmed, so both 2 and "[2]" give "key[2]".
			string s_index = index.ToString();
			s_index = s_index.TrimStart(Index_Start);
			s_index = s_index.TrimEnd(Index_End);
			return key.TrimEnd(LocatorSeparator)+Index_Start+s_index+Index_End;
		}

		static public string CombineLocators( string locator1, string locator2)
		{
			string indexString = string.Empty;
			
			// A locator2 that is only an index is attached without a separator: ("a", "[2]") gives
			// "a[2]".
			if( ContainsIndexString( locator2, ref indexString ) )
			{
				if( RemoveIndexString( locator2, ref indexString ) == string.Empty)
					return CombineIndex(locator1, locator2);
			}
			
			// Otherwise exactly one separator joins the parts: ("a/", "/b") gives "a/b".
			return (locator1.TrimEnd(LocatorSeparator)+ LocatorSeparator +locator2.TrimStart(LocatorSeparator)).TrimEnd(LocatorSeparator);
		}

		public static bool IsRelativeLocator(string locator)
		{
			// Only "TM:" and "tm:" count as rooted; mixed case such as "Tm:" is treated as
			// relative.
			return (!locator.StartsWith(LocatorRoot.ToLower()) && !locator.StartsWith(LocatorRoot.ToUpper()));
		}

		/// <summary>
		/// This method is used to simply make a case along with "/" excluding
		/// the comparison.
		/// </summary>
		/// <param name="locator1"></param>
		/// <param name="locator2"></param>
		/// <returns></returns>
		static public bool IsEquals(string locator1, string locator2)
		{
			// Case-sensitive; only leading and trailing separators are ignored, so "/a/b/" equals
			// "a/b".
			string str1 = locator1.TrimEnd(LocatorSeparator);
			str1 = str1.TrimStart(LocatorSeparator);
			string str2 = locator2.TrimEnd(LocatorSeparator);
			str2 = str2.TrimStart(LocatorSeparator);
			return ( str1 == str2 );
		}

        /// <summary>
        /// To convert the Uppercase "TM:" to the standard root format: "tm:"
        /// </summary>
        /// <param name="locator"></param>
        /// <returns></returns>
		public static string CleanLocator(string locator)
		{
			locator = locator.Trim();
			// Only a leading upper-case "TM:" triggers this, and Replace then lowers every "TM:"
			// in the string.
			if (locator.StartsWith(LocatorRoot))
			{
				locator = locator.Replace(LocatorRoot, LocatorRoot.ToLower());
			}
			return locator;
		}

		public static string ToLocator(object loc)
		{
			// ITmComponent is checked before IComponent, so an object implementing both yields its
			// Locator rather than its site name; unsited components and other types give null.
			if (loc is string)
			{
				return CleanLocator((string) loc);
			}
			if (loc is ITmComponent)
			{
				return CleanLocator(((ITmComponent) loc).Locator);
			}
			if (loc is System.ComponentModel.IComponent)
			{
				System.ComponentModel.IComponent component = (System.ComponentModel.IComponent) loc;
				if (component.Site != null)
				{
					return CleanLocator(component.Site.Name);
				}
			}
			return null;
		}
	}
	#endregion
}
