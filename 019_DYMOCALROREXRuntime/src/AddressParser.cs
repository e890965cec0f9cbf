/*
 * Derives a postal code string from free-form address text. Each line is normalized, and the last
 * line is searched for a trailing 9-digit or 5-digit ZIP that follows a state token; the line
 * above is searched only when the last line is a US country name. When a 9-digit ZIP is found, a
 * two-digit delivery point code is appended. That code comes from the nested token classifier,
 * which labels each word of the lines above the ZIP line and picks a house or box number from the
 * resulting pattern. All work happens in the constructor, and ParseZip must run before ParseDPBC
 * because ParseDPBC starts from the ZIP line index.
 */
namespace DYMO.CALROREX.Runtime
{
	using System;
	using System.Collections.Generic;
	using DYMO.Common;

	public class AddressParser
	{
		/// <summary>
		/// Normalized, non-empty address lines in input order; ParseZip and ParseDPBC index into it
		/// from the end.
		/// </summary>
		private List<string> _addressLines = new List<string>();
		/// <summary>
		/// ZIP digits only, without the hyphen: 9 or 5 characters when found, otherwise empty.
		/// </summary>
		private string _zip = String.Empty;
		/// <summary>
		/// Two-character delivery point code, set only after a 9-digit ZIP; otherwise it stays
		/// empty and Zip yields just _zip.
		/// </summary>
		private string _dpbc = String.Empty;

		/// <summary>
		/// Street suffixes grouped by first letter; the index comments mark where each letter's
		/// group starts and must stay in step with StreetAddressPatternIndeses.
		/// </summary>
		static private string[] StreetAddressPattern = new string[]
		{
			/*0 */						"ALY","AV","AVE","AVENUE","BLVD","BOULEVARD",
			/*6 */						"BYP","CYN","CANYON",
			/*9 */						"CIR","CIRC","CIRCLE",
			/*12*/						"CT","COURT",
			/*14*/						"DR","DRIVE",
			/*16*/						"FRY","FERRY","FLT","FWY","FREEWAY","GTWD","GATEWAY",
			/*23*/						"HWY","HIGHWAY",
			/*25*/						"JST","JUNCTION",
			/*27*/						"LN","LANE",
			/*29*/						"LOOP",
			/*30*/						"MALL",
			/*31*/						"PASS","PATH","PL","PLACE","PLZ","PLAZA",
			/*37*/						"RD","ROAD","RTE","RUE",
			/*41*/						"STA","STATION","ST","STR","STRT","STREET",
			/*47*/						"TER","TERRACE","TRL","TRAIL",
			/*51*/						"WAY","WY"								
		};

		/// <summary>
		/// Start index into StreetAddressPattern for each letter A to Z; a group ends where the
		/// next letter's starts, so E (16 to 16) is empty, and Z ends at the array length.
		/// </summary>
		static private int[] StreetAddressPatternIndeses = new int[]{				
			/* A*/		0,		/* B */		4,		/* C */		7,		/* D */		14,
			/* E*/		16,		/* F */		16,		/* G */		21,		/* H */		23,
			/* I*/		25,		/* J */		25,		/* K */		27,		/* L */		27,
			/* M*/		30,		/* N */		31,		/* O */		31,		/* P */		31,
			/* Q*/		37,		/* R */		37,		/* S */		41,		/* T */		47,
			/* U*/		51,		/* V */		51,		/* W */		51,		/* X */		53,
			/* Y*/		53,		/* Z */		53
		};

		static private string[] POBoxPattern = new string[] { "PO", "BOX", "POB", "PMB", "P.O.B", "P.O" };
		static private string[] RouteBoxPattern = new string[] { "RR", "HC" };
		static private string[] UnitPattern = new string[] { "APT", "APART", "BLDG", "ROOM", "RM", "SUITE", "STE" };
		static private string[] NumericStreetPattern = new string[] { "RD", "ST", "ND", "TH" };
		static private string[] DCPattern = new string[] { "DC", "D.C." };
		static private string[] USPattern = new string[] { "US", "USA", "U.S.", "U.S.A.", "UNITED STATES", "UNITED STATES OF AMERICA" };

		private string VerifyZipDigitsArray(Char[] zipDigits)
		{
			// Returns the digits as a string, or empty if any slot was never filled, which happens
			// when fewer digits than the array length were read.
			for (int i=0; i<zipDigits.Length; i++)
				if (zipDigits[i]==(char)0)
					return String.Empty;
				
			return new string(zipDigits);
		}

		/// <summary>
		/// Accepts a space at zipPos followed by a last preceding token that is DC or D.C., or that
		/// has at least two letters and is not a PO box word. For 'SPRINGFIELD IL 62701', zipPos is
		/// the space at index 14 and the token is IL.
		/// </summary>
		private bool VerifyStateBeforeZip(string addressLine, int zipPos)
		{
			if (zipPos<2 || zipPos>=addressLine.Length)
				return false;
			if (addressLine[zipPos]!=' ')
				return false;

			string[] splits = addressLine.Substring(0, zipPos).Split(' ');
			string state = String.Empty;
			if (splits.Length>0)
				state = splits[splits.Length-1];
			if (String.IsNullOrEmpty(state))
				return false;

			if (IsDistrictOfColumbia(state))
				return true;
			if (IsPoBox(state))
				return false;
			// state can't be a single letter. It is either 2-letters or full state name
			if (state.Length<2)
				return false;
			Char[] chars = state.ToCharArray();
			foreach(Char c in chars)
				if (!Char.IsLetter(c))
					return false;

			return true;
		}


		const string pattern="0123456789";
		/// <summary>
		/// Reads backward from the last character, which must be a digit, collecting exactly nine
		/// digits and allowing one hyphen only four digits from the end. For 'NY 10001-1234', the
		/// hyphen widens the span to 10, so the state check looks at index 2, the space.
		/// </summary>
		private string Find9DigitZip(string addressLine)
		{
			int maxDigits = 9;
			int maxDigitsWithHyphen = 9;

			Char[] zipDigits = new Char[maxDigits];

			Char[] searchPattern=AddressParser.pattern.ToCharArray();
			int pos=addressLine.LastIndexOfAny(searchPattern);
			string result = String.Empty;

			if (pos==addressLine.Length-1)
			{
				// Stops after nine digits or at the first character that is neither a digit nor
				// the allowed hyphen.
				for (int i=pos; maxDigits>0 && i>=0; i--)
				{
					if (Char.IsDigit(addressLine[i]))
						zipDigits[--maxDigits]=addressLine[i];
					else if (addressLine[i]=='-' && pos-i==4)
						maxDigitsWithHyphen=10;
					else
						break;
				}
				result=VerifyZipDigitsArray(zipDigits);
				if (result!=String.Empty)
					if (!VerifyStateBeforeZip(addressLine, pos-maxDigitsWithHyphen))
						return String.Empty;
			}
			return result;
		}

		/// <summary>
		/// Same backward read for five digits with no hyphen; a longer digit run fails the state
		/// check because the character before the last five digits is a digit, not a space.
		/// </summary>
		private string Find5DigitZip(string addressLine)
		{
			int maxDigits = 5;
			Char[] zipDigits = new Char[maxDigits];

			Char[] searchPattern=AddressParser.pattern.ToCharArray();
			int pos=addressLine.LastIndexOfAny(searchPattern);
			string result = String.Empty;

			if (pos==addressLine.Length-1)
			{
				for (int i=pos; maxDigits>0 && i>=0; i--)
				{
					if (!Char.IsDigit(addressLine[i]))
						break;
					
					zipDigits[--maxDigits]=addressLine[i];
				}
				result=VerifyZipDigitsArray(zipDigits);
				if (result!=String.Empty)
					if (!VerifyStateBeforeZip(addressLine, pos-5))
						return String.Empty;
			}
			return result;
		}

		int _zipLineIndex = 0;

		/// <summary>
		/// With zip9digits true, only a 9-digit ZIP is accepted. An empty address leaves every
		/// field empty, so Zip returns an empty string.
		/// </summary>
		public AddressParser(string address, bool zip9digits)
		{
			if (string.IsNullOrEmpty(address))
				return;
			
			// Blank lines and lines that normalize to nothing are dropped, so the "last two lines"
			// are the last two meaningful ones.
			string [] addressLines = address.Split(new String[]{"\r\n","\n"}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string addressLine in addressLines)
			{
				string normalizedAddress = NormalizeAddressLine(addressLine);
				if (normalizedAddress != String.Empty)
					_addressLines.Add(normalizedAddress);
			}

			// The delivery point code is only derived for a 9-digit ZIP.
			ParseZip(zip9digits);
			if (_zip.Length==9)
				ParseDPBC();
		}

		private void ParseZip(bool zip9digits)
		{
			int i = _addressLines.Count;
			int counter = 2;
			// look at the last two lines in reverse order
			while (_zip == String.Empty && i > 0 && _addressLines.Count - i < counter )
			{
				string es = _addressLines[--i];
				_zip = Find9DigitZip(es);
				if (_zip == String.Empty && !zip9digits)
					_zip = Find5DigitZip(es);

				if (_zip!=String.Empty)
				{
					// Remembered so ParseDPBC can start from the line above it.
					_zipLineIndex=i;
					break;
				}
				
				// This is only true on the first pass, so the second-to-last line is searched only
				// when the whole last line is exactly a US name such as USA or UNITED STATES.
				if (i==_addressLines.Count-1 && !IsUSAddress(es))
				{
					// if last invalid lines is not US line - no need to look futher
					break;
				}
			}
		}

		/// <summary>
		/// Walks upward from the line above the ZIP line, or from the ZIP line itself when it is
		/// the first line, until one line yields a code. Precedence is street with a leading
		/// number, street without one ('99'), PO box with a number after it, then a word with a
		/// number before it. Lines matching none are skipped, and '99' is the fallback.
		/// </summary>
		private void ParseDPBC()
		{
			int i = _zipLineIndex > 0 ? _zipLineIndex - 1: 0;
			while (_dpbc == String.Empty && i >= 0 )
			{
				string es = _addressLines[i--];
				StreetAddressParser parser=new StreetAddressParser();
				parser.Test(es);
				if (parser.street && parser.frontdigits!=String.Empty)
				{
					_dpbc=ConvertToDPBC(parser.frontdigits);
				}
				else if (parser.street && parser.frontdigits==String.Empty)
				{
					_dpbc="99";
				}
				else if (parser.pobox && parser.backdigits!=String.Empty)
				{
					_dpbc=ConvertToDPBC(parser.backdigits);
				}
				else if (parser.street_candidate && parser.frontdigits!=String.Empty)
				{
					_dpbc=ConvertToDPBC(parser.frontdigits);
				}
			}
			if (_dpbc == String.Empty)
				_dpbc = "99";
		}

		/// <summary>
		/// Classifies each token as s (street suffix), p (PO box word), r (route), w (other word)
		/// or d (contains a number) and reads numbers from the pattern string. For '123 MAIN ST'
		/// the pattern is 'dws', giving street and frontdigits '123'.
		/// </summary>
		internal class StreetAddressParser
		{
			public string frontdigits=String.Empty;
			public string backdigits=String.Empty;
			public bool street=false;
			public bool pobox=false;
			public bool street_candidate=false;

			public void Test(string testLine)
			{
				string[] splits=testLine.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
				char[] chars=new char[splits.Length];

				int i=0;
				foreach (string split in splits)
				{
					chars[i++]=this.TestElement(split);
				}
				string str=new string(chars);
				
				if ((i=str.IndexOf('s'))>=0)
				{
					this.street=true;
					int j;
					// The number must come before the suffix; if none does, street stays true and
					// the later checks still run.
					if (i>0 && (j=str.IndexOf('d', 0, i))>=0)
					{
						this.frontdigits=splits[j];
						return;
					}
				}
				if ((i=str.IndexOf('p'))>=0)
				{
					this.pobox=true;
					int j;
					if ((j=str.IndexOf('d', i))>=0)
					{
						this.backdigits=splits[j];
						return;
					}
				}
				// Greater than zero: a line starting with a word skips this branch, which leaves
				// spelled-out forms like 'P O B 12' ('wwwd') to the exact patterns below.
				if ((i=str.IndexOf('w'))>0)
				{
					this.street_candidate = true;
					int j;
					if ((j=str.IndexOf('d', 0, i))>=0)
						this.frontdigits = splits[j];
					if ((j = str.IndexOf('d', i)) >= 0)
						this.backdigits = splits[j];
					return;
				}
				if (str=="wwwd")
				{
					if (splits[0]=="P" && splits[1]=="O" && splits[2]=="B")
					{
						this.pobox=true;
						this.backdigits=splits[3];
					}
				}
				else if (str=="wwd")
				{
					if (splits[0]=="P" && splits[1]=="O")
					{
						this.pobox=true;
						this.backdigits=splits[2];
					}
				}
				else if (str=="dd")
				{
					// Two number tokens such as '100 5TH': the second counts as a street only if
					// it splits into digits and an ordinal suffix listed in NumericStreetPattern.
					string [] splits2=SplitNumericStreetName(splits[1]);
					if (splits2[0].Length>0 && splits2[1].Length>0)
					{
						foreach (string name in NumericStreetPattern)
						{
							if (splits2[1]==name)
							{
								this.street=true;
								break;
							}
						}
						if (this.street)
							this.frontdigits=splits[0];
					}
				}
			}

			/// <summary>
			/// A token starting with A to Z is matched against its letter's suffixes, ignoring one
			/// trailing dot so 'ST.' counts. It is then matched exactly against PO box and route
			/// words. Anything else is 'd' if it holds any numeric character, so '5TH' and '#4' are
			/// both 'd'.
			/// </summary>
			public char TestElement(string elem)
			{
				char[] chars=elem.ToCharArray();
				// Only uppercase ASCII first letters land in 0 to 25; digits give a negative index
				// and go straight to the number test.
				int firstCharIndex = chars[0] - 'A';
				if (firstCharIndex>=0 && firstCharIndex<26)
				{
					int startIndex=AddressParser.StreetAddressPatternIndeses[firstCharIndex];
					int nextIndex= (firstCharIndex==25) ? 
						AddressParser.StreetAddressPattern.Length : AddressParser.StreetAddressPatternIndeses[1+firstCharIndex];

					string testElem=elem;
					if (elem.EndsWith(".") && elem.Length>=2)
						testElem=elem.Substring(0, elem.Length-1);

					for (int i=startIndex; i<nextIndex; i++)
					{
						string street = AddressParser.StreetAddressPattern[i];
						if (testElem == street)
							return 's'; // street
					}
					foreach (string pobox in AddressParser.POBoxPattern)
						if (elem == pobox)
							return 'p'; // po box

					foreach (string route in AddressParser.RouteBoxPattern)
						if (elem == route)
							return 'r'; // route
				}
				
				bool digit=false;
				foreach (char c in chars)
					if (char.IsNumber(c))
					{
						digit=true;
						break;
					}

				if (!digit)
					return 'w';

				return 'd'; // digit
			}

			/// <summary>
			/// Splits at the last digit into an all-digit prefix and an all-letter suffix, so '5TH'
			/// gives '5' and 'TH'. A token ending in a digit gives two empty parts, and 'A5TH'
			/// empties both because one flag covers both checks.
			/// </summary>
			private string[] SplitNumericStreetName(string streetname)
			{
				Char[] searchPattern=AddressParser.pattern.ToCharArray();
				int pos=streetname.LastIndexOfAny(searchPattern);
				string numeric=String.Empty;
				string name=String.Empty;
				if (pos>=0 && pos<streetname.Length-1)
				{
					Char[] chars=streetname.ToCharArray();
					bool numberOK=true;
					for (int i=0; i<=pos; i++)
						if (!Char.IsDigit(chars[i]))
							numberOK=false;
					if (numberOK)
						numeric=new string(chars, 0, pos+1);

					for (int i=pos+1; i<chars.Length; i++)
						if (!Char.IsLetter(chars[i]))
							numberOK=false;
					if (numberOK)
						name=new string(chars, pos+1, chars.Length-(pos+1));
				}
				return new string[]{numeric, name};
			}
		}

		/// <summary>
		/// 11 characters after a 9-digit ZIP, 5 after a 5-digit one, empty when none was found.
		/// </summary>
		public String Zip
		{
			get
			{
				return _zip + _dpbc;
			}
		}

		/// <summary>
		/// Uppercases letters and digits and collapses separator runs into one space. Punctuation
		/// right before a digit is kept, so '12345-6789' survives; other punctuation becomes a
		/// space, or stays if it is '.', unless the output already ends in a space. Remaining
		/// characters are copied unchanged, and one trailing space is removed: 'Main St., Apt #4'
		/// becomes 'MAIN ST. APT #4'.
		/// </summary>
		private string NormalizeAddressLine(string addressLine)
		{
			char[] buffer = addressLine.ToCharArray();
			char[] normalBuffer = new Char[buffer.Length];
			int j = 0;
			for (int i=0; i<buffer.Length; i++)
			{
				char c=buffer[i];
				if (Char.IsLetterOrDigit(c))
					normalBuffer[j++] = Char.ToUpper(buffer[i]);
				else if (Char.IsSeparator(c))
				{
					if (j>0 && normalBuffer[j-1]!=' ')
						normalBuffer[j++] = ' ';
				}
				else if (Char.IsPunctuation(c))
					if (i > 0 && (i < (buffer.Length-1) && Char.IsDigit(buffer[i+1])))
					{
						normalBuffer[j++] = c;
					} 
					else
					{
						if (j>0 && normalBuffer[j-1]!=' ')
							normalBuffer[j++]= (c == '.') ? c : ' ';
					}
				else 
					normalBuffer[j++] = c;
			}
			if (j>0 && normalBuffer[j-1]==' ')
				j--;
			return new string(normalBuffer, 0, j);
		}

		/// <summary>
		/// Keeps the last two digits, scanning from the right and skipping non-digits until the
		/// first digit; after that, a non-digit stops the scan. '123' gives '23', '7' gives '07',
		/// '12A' gives '12', and '1-2' gives '02'; fractions with '/' and empty input give '99'.
		/// </summary>
		private string ConvertToDPBC(string strdigits)
		{
			if (strdigits==null || strdigits==String.Empty)
				return "99";
			if (strdigits.IndexOf('/')>=0)
				return "99";
			
			Char[] result=new Char[2]{'0', '0'};
			Char[] digits=strdigits.ToCharArray();
			int mindigits=2;
			for (int i=digits.Length-1, j=mindigits-1; i>=0 && j>=0; i--)
			{
				if (Char.IsDigit(digits[i]))
					result[j--]=digits[i];
				else if (j==0)
					break;
			}
			return new string(result);
		}
		private bool IsPoBox(string testElement)
		{
			foreach (string pattern in POBoxPattern)
			{
				if (testElement == pattern)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsDistrictOfColumbia(string testElement)
		{
			foreach (string pattern in DCPattern)
			{
				if (testElement == pattern)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Compares the whole normalized line, so 'USA' matches but 'USA 10001' does not.
		/// </summary>
		private bool IsUSAddress(string countryName)
		{
			foreach (string pattern in USPattern)
			{
				if (countryName == pattern)
				{
					return true;
				}
			}
			return false;
		}
	}
}
