/*
 * Maps an entity name to a single character. The table holds the five XML escapes plus the Latin-1
 * names, where each Latin-1 code is its index plus 160. Matching is case-sensitive, so "Agrave"
 * and "agrave" give different characters.
 */
using System;
using System.Collections.Generic;

namespace mbrowser
{
	// The named character entities that htmlparser.build_tree turns into characters.
	public class HtmlEntities
	{
		// Latin-1's names, from &nbsp; (160) to &yuml; (255) in order
		private static readonly String[] latin1_names = {
			"nbsp", "iexcl", "cent", "pound", "curren", "yen", "brvbar", "sect",
			"uml", "copy", "ordf", "laquo", "not", "shy", "reg", "macr",
			"deg", "plusmn", "sup2", "sup3", "acute", "micro", "para", "middot",
			"cedil", "sup1", "ordm", "raquo", "frac14", "frac12", "frac34", "iquest",
			"Agrave", "Aacute", "Acirc", "Atilde", "Auml", "Aring", "AElig", "Ccedil",
			"Egrave", "Eacute", "Ecirc", "Euml", "Igrave", "Iacute", "Icirc", "Iuml",
			"ETH", "Ntilde", "Ograve", "Oacute", "Ocirc", "Otilde", "Ouml", "times",
			"Oslash", "Ugrave", "Uacute", "Ucirc", "Uuml", "Yacute", "THORN", "szlig",
			"agrave", "aacute", "acirc", "atilde", "auml", "aring", "aelig", "ccedil",
			"egrave", "eacute", "ecirc", "euml", "igrave", "iacute", "icirc", "iuml",
			"eth", "ntilde", "ograve", "oacute", "ocirc", "otilde", "ouml", "divide",
			"oslash", "ugrave", "uacute", "ucirc", "uuml", "yacute", "thorn", "yuml" };

		/// <summary>
		/// Stays null until the first Lookup builds it, then is kept for the life of the process.
		/// </summary>
		private static Dictionary<String, char> entities = null;

		public static char Lookup(String name)
		{
			if (entities == null)
			{
				entities = new Dictionary<String, char>();
				entities["amp"] = '&';
				entities["lt"] = '<';
				entities["gt"] = '>';
				entities["quot"] = '"';
				entities["apos"] = '\'';
				// The array index gives the code point, so "copy" at index 9 becomes 169.
				for (int jj = 0; jj < latin1_names.Length; jj++)
					entities[latin1_names[jj]] = (char)(160 + jj);
			}
			char c;
			if (name != null && entities.TryGetValue(name, out c))
				return c;
			// A null or unknown name returns character 0, which no entry in the table maps to.
			return (char)0;
		}
	}
}
