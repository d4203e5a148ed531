/*
 * Gives each handled tag a small integer code and maps a tag name to that code, with 0 for any
 * name not listed.
 */
using System;

namespace mbrowser
{
	// The tags that htmlparser.build_tree handles, by the upper-case name it cuts out of a tag.
	public class myhtmltags
	{
		/// <summary>
		/// Zero is reserved for names the switch does not know, so every nonzero code stands for a
		/// listed tag.
		/// </summary>
		public const int HTML_UNKNOWN = 0;
		public const int HTML_TITLE = 1;
		public const int HTML_STYLE = 2;
		public const int HTML_SCRIPT = 3;
		public const int HTML_FORM = 4;
		public const int HTML_INPUT = 5;
		public const int HTML_META = 6;
		public const int HTML_COMMENT = 7;
		public const int HTML_H1 = 8;
		public const int HTML_H2 = 9;
		public const int HTML_H3 = 10;
		public const int HTML_OPTION = 11;
		public const int HTML_BR = 12;
		public const int HTML_P = 13;
		public const int HTML_LI = 14;
		public const int HTML_TR = 15;
		public const int HTML_B = 16;
		public const int HTML_STRONG = 17;
		public const int HTML_A = 18;
		/// <summary>
		/// This code is reached through the name "PRE", not "PREFORMATTED".
		/// </summary>
		public const int HTML_PREFORMATTED = 19;
		public const int HTML_CENTER = 20;
		public const int HTML_DIV = 21;
		public const int HTML_BODY = 22;
		public const int HTML_FONT = 23;
		public const int HTML_IMG = 24;
		public const int HTML_I = 25;
		public const int HTML_EM = 26;

		/// <summary>
		/// Matching is exact and case-sensitive, so only upper-case names hit. "BR" gives 12, while
		/// "br" or "Br" gives HTML_UNKNOWN.
		/// </summary>
		public static int Lookup(String name)
		{
			switch (name)
			{
				case "TITLE": return HTML_TITLE;
				case "STYLE": return HTML_STYLE;
				case "SCRIPT": return HTML_SCRIPT;
				case "FORM": return HTML_FORM;
				case "INPUT": return HTML_INPUT;
				case "META": return HTML_META;
				// The name "!--" stands for the opening of an HTML comment, so comments are
				// matched like tags.
				case "!--": return HTML_COMMENT;
				case "H1": return HTML_H1;
				case "H2": return HTML_H2;
				case "H3": return HTML_H3;
				case "OPTION": return HTML_OPTION;
				case "BR": return HTML_BR;
				case "P": return HTML_P;
				case "LI": return HTML_LI;
				case "TR": return HTML_TR;
				case "B": return HTML_B;
				case "STRONG": return HTML_STRONG;
				case "A": return HTML_A;
				case "PRE": return HTML_PREFORMATTED;
				case "CENTER": return HTML_CENTER;
				case "DIV": return HTML_DIV;
				case "BODY": return HTML_BODY;
				case "FONT": return HTML_FONT;
				case "IMG": return HTML_IMG;
				case "I": return HTML_I;
				case "EM": return HTML_EM;
			}
			// Any other name falls through to 0, including null, which matches no case.
			return HTML_UNKNOWN;
		}
	}
}
