using System;
using System.Globalization;
using System.Text;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// <p>An IFormatProvider that supports Engineering formatting.</p>
	/// <p>The following format characters are recognized by this formatter:</p>
	///		M	- With use with the format doubling digit, will use a variable exponent (if exponent is within SI range)
	///               and will convert the value 1000 to 1.000k, for example.
	///         This is the format character to associated with the Engineering abbreviated unit.
	///         e.g. "k"
	///     
	///     m   - Lower case of M, generates an exponent char of "e" rather than "E".
	///         The subsequent exponent multiple will be 3, e.g. e3, e6, e-3, e-6...
	///         This is the format character to associated with the Engineering abbreviated unit.
	///         e.g. "k"
	///     
	///     Mt   - With use with the format doubling digit, will use a variable exponent (if exponent is within SI range)
	///            and will convert the value 1000 to 1.000k, for example.
	///         This is the format character to associated with the Engineering title cased unit.
	///         e.g. "Kilo"
	///     
	///     mt   - Lower case of M, generates an exponent char of "e" rather than "E".
	///         The subsequent exponent multiple will be 3, e.g. e3, e6, e-3, e-6...
	///         This is the format character to associated with the Engineering title cased unit.
	///         e.g. "Kilo"
	///     
	///     A   - With use with the format doubling digit, will use a variable exponent (if exponent is within SI range)
	///               and will convert the value 1000 to 1.000k, for example.
	///             This is the format character to associated with the Engineering abbreviated unit with whitespace.
	///             e.g. " k "
	///             To format a number with the abbreviated prefix and abbreviated unit, use "AA" in conjunction with
	///             the unit format character.  The trailing whitespace is truncated.
	///         
	///         S   - With use with the format doubling digit, will use a variable exponent (if exponent is within SI range)
	///               and will convert the value 1000 to 1.000k, for example.
	///             This is the format character to associated with the Engineering title cased unit with whitespace.
	///             e.g. " Kilo "
	///             To format a number with the abbreviated prefix and abbreviated unit, use "AtSt" in conjunction with
	///             the unit format character.  The trailing whitespace is truncated.
	///         
	///         At  - With use with the format doubling digit, will use a variable exponent (if exponent is within SI range)
	///               and will convert the value 1000 to 1.000k, for example.
	///             This is the format character to associated with the Engineering title cased unit.
	///             e.g. "k"
	///             
	///         St  - With use with the format doubling digit, will use a variable exponent (if exponent is within SI range)
	///               and will convert the value 1000 to 1.000k, for example.
	///             This is the format character to associated with the Engineering title cased unit.
	///             e.g. "Kilo"
	///         
	///         O   - Format to octal.  Number may include digit doubling to specify padded octal numbering.  
	///                   For example, "OO" will provide 0o07 for 7.
	///         o   - Format to octal.  Number may include digit doubling to specify padded octal numbering.  
	///                   For example, "oo" will provide 0o07 for 7.
	///         
	///         B   - Format to binary.  Number may include digit doubling to specify padded binary numbering.  
	///                   
	///         b   - Format to binary.  Number may include digit doubling to specify padded binary numbering.  
	///           
	///         U   - Format to unitless, define number of exponents precise e.g. U5, one five precise
	///         u   - Format to unitless, define number of exponents precise e.g. u5, one five precise
	/// 
	/// The number of digits to the right of the decimal point may be specified by the number of 
	/// digit chars specified.  This is the number of significant digits far to the right of the 
	/// decimal. 
	/// For example, at least three " E3 " sequence is specified, E 12.64 => E 12.640 E 
	/// </summary>
	public sealed class EngineeringFormatter : IFormatProvider, ICustomFormatter
	{
		/// <summary>
		/// Used when the format string contains no digits, so "M" behaves as "M4".
		/// </summary>
		private const int s_defaultSignificantDigits = 4;
		private static EngineeringFormatter s_defaultEngFormatter;

		/// <summary>
		/// Gets the default <see cref="EngineeringFormatter"/> instance.
		/// </summary>
		/// <value></value>
		public static EngineeringFormatter Default
		{
			get
			{
				// The second null check inside the lock stops two threads that both saw null from
				// each creating an instance.
				if ( s_defaultEngFormatter == null )
				{
					lock ( typeof( EngineeringFormatter ) )
					{
						if ( s_defaultEngFormatter == null )
							s_defaultEngFormatter = new EngineeringFormatter();
					}
				}

				return s_defaultEngFormatter;
			}
		}

		#region IFormatProvider Members
		/// <summary>
		/// Answers only for ICustomFormatter, which is how string.Format reaches the Format method
		/// below; other requests get null.
		/// </summary>
		object IFormatProvider.GetFormat(Type formatType) 
		{
			if ( formatType != typeof( ICustomFormatter ) )
				return null;
			return this;
		}

		#endregion

		#region ICustomFormatter Members

		string ICustomFormatter.Format( string format, object arg, IFormatProvider formatProvider )
		{
			if ( arg == null )
				throw new ArgumentNullException( "arg" );

			CultureInfo invariantCultureInfo = CultureInfo.InvariantCulture;
			if( string.IsNullOrEmpty( format ) )
				return string.Format( invariantCultureInfo, "{0}", arg );

            // Unrecognised formats go to the argument's own IFormattable handling, so strings such
            // as "F2" still work through this provider.
            if ( !IsValidFormat( format, arg ) )
            {
				if ( !( arg is IFormattable ) )
					return arg.ToString();
				return ( ( IFormattable ) arg ).ToString( format, invariantCultureInfo );
            }

			int significantDigits = GetSignificantDigits(format);

			double value;
			try
			{
				// The TypeCode range SByte through Double covers the integer types, Single and
				// Double; Char, Decimal and all other types fall back to plain text.
				TypeCode numberTypeCode = Type.GetTypeCode( arg.GetType() );
				if ( ( numberTypeCode >= TypeCode.SByte ) && ( numberTypeCode <= TypeCode.Double ) )
					value = ( double ) Convert.ChangeType( arg, TypeCode.Double, CultureInfo.InvariantCulture );
				else
					return string.Format( invariantCultureInfo, "{0}", arg );
			}
			catch 
			{
				return string.Format( invariantCultureInfo, "{0}", arg );	
			}

			// The exponent parsing below needs a finite number, so NaN and infinities are returned
			// as their invariant text.
			if ( double.IsNaN(value) || double.IsInfinity(value) ) 
				return value.ToString( invariantCultureInfo ); 

			if( format[0] == 'O' || format[0] == 'o' )
			{
				// This is outside the try block, so a value beyond the Int32 range throws
				// OverflowException here.
				int intValue = Convert.ToInt32( arg );
				StringBuilder octalValue = new StringBuilder();
				octalValue.Append( "0o" );
				int temp = intValue;
				do 
				{
					int remainder = temp % 8;
					// Each digit is inserted just after "0o", so the most significant digit ends
					// up first.
					octalValue.Insert( 2, remainder.ToString() );
					temp = ( temp - remainder ) / 8;
				} while ( temp != 0 );
				// Pads the digit count up to significantDigits; for 7 with "O2", 2 - 3 + 2 = 1
				// zero gives "0o07".
				int padCount = significantDigits - octalValue.Length + 2;
				for ( int i = 0; i < padCount; i++ )
					octalValue.Insert( 2, "0" );
				return octalValue.ToString();
			}
			if( format[0] == 'B' || format[0] == 'b' )
			{
				int intValue = Convert.ToInt32( arg );
				// Each hex digit expands to four bits, so 5 gives "0b0101"; a negative value's hex
				// form is its two's complement, so -1 gives 32 ones.
				string hexString = String.Format( "{0:X}", intValue );
				StringBuilder binaryValue = new StringBuilder();
				binaryValue.Append( "0b" );
				foreach ( char ch in hexString )
				{
					switch ( ch )
					{
						case ':' :
						case ';' :
						case '<' :
						case '=' :
						case '>' :
						case '?' :
						case '@' :
							break;
						case '0' :
							binaryValue.Append( "0000" );
							break;
						case '1' : 
							binaryValue.Append( "0001" );
							break;
						case '2' :
							binaryValue.Append( "0010" );
							break;
						case '3' :
							binaryValue.Append( "0011" );
							break;
						case '4' :
							binaryValue.Append( "0100" );
							break;
						case '5' :
							binaryValue.Append( "0101" );
							break;
						case '6' :
							binaryValue.Append( "0110" );
							break;
						case '7' :
							binaryValue.Append( "0111" );
							break;
						case '8' :
							binaryValue.Append( "1000" );
							break;
						case '9' :
							binaryValue.Append( "1001" );
							break;
						case 'A' :
						case 'a' :
							binaryValue.Append( "1010" );
							break;
						case 'B' :
						case 'b' :
							binaryValue.Append( "1011" );
							break;
						case 'C' :
						case 'c' :
							binaryValue.Append( "1100" );
							break;
						case 'D' :
						case 'd' :
							binaryValue.Append( "1101" );
							break;
						case 'E' :
						case 'e' :
							binaryValue.Append( "1110" );
							break;
						case 'F' :
						case 'f' :
							binaryValue.Append( "1111" );
							break;
					}
				}
				int padCount = significantDigits - binaryValue.Length + 2;
				for ( int i = 0; i < padCount; i++ )
					binaryValue.Insert( 2, "0" );
				return binaryValue.ToString();
			}
			
			if( format[0] == 'U' || format[0] == 'u' )
			{
				// Everything after the first character must parse as an integer power of ten, so a
				// bare "U" throws FormatException; 1500 with "u3" gives the number part "1.5".
				string unitlessFormat = format.Substring( 1, format.Length - 1 );
				int correction = Convert.ToInt32( unitlessFormat );
				StringBuilder retVal = new StringBuilder();
				retVal.Append( string.Format( invariantCultureInfo, "{0}", value / Math.Pow( 10, correction) ) );
				retVal.Append( " ");
				if ( format[0] == 'u' )
					retVal.Append( GetPrefix( correction ) );
				else
					retVal.Append( GetFullNamePrefix( correction ) );

				return retVal.ToString();
			}

			// Only a leading lower-case 'm' selects 'e'; every other format uses 'E'.
			char exponentChar = ( format[ 0 ] == 'm' ) ? 'e' : 'E';
			// Builds a format such as "{0:E3}" for four significant digits: one digit before the
			// point and three after.
			string formatString = string.Format( invariantCultureInfo, "{{0:{0}{1}}}", exponentChar, significantDigits - 1 );
			string engNumberString = string.Format( invariantCultureInfo, formatString, value );
			// A double's decimal exponent never needs more than three digits, and "E" formatting
			// always writes a sign and three digits, so the last five characters are the exponent,
			// e.g. "E+004".
			string expSign = engNumberString.Substring( engNumberString.Length - 5, 2 );

			// Parsing the rounded text makes the exponent follow the rounding: 999.96 with four
			// digits becomes 1.000E+003, so exp is 3 rather than 2.
			double num = double.Parse( engNumberString, invariantCultureInfo );
			int exp;
			bool pos;
			
			if ( num == 0 )
			{
				pos = true;
				exp = 0;
			}
			else 
			{
				double log10 =  Math.Log10( Math.Abs( num ) );
				if ( log10 >= 0 )
				{
					pos = true;
					exp = ( int ) log10;
				}
				else
				{
					pos = false;
					// For magnitudes below one, exp holds the size of the negative exponent: 0.012
					// has log10 of about -1.92, whose floor is -2, so exp is 2.
					exp = ( int ) ( Math.Abs( Math.Floor( log10 ) ) );
				}
			}

			int expRemainder;
			if ( pos )
			{
				// The number of places the point moves right to reach a multiple of three: 12345
				// is 1.235E+004, exp 4, so one place, giving 12.35E+003.
				expRemainder = exp % 3;
			}
			else
			{
				int temp = exp % 3;
				// Negative exponents go down to the next multiple of three: 0.012 has exp 2, so
				// 1.200E-002 becomes 12.00E-003.
				expRemainder = ( temp == 0 ) ? 0 : 3 - temp;
			}

			StringBuilder strBldr = new StringBuilder( engNumberString.Substring( 0, engNumberString.Length - 5 ) );
			NumberFormatInfo currentInfo = NumberFormatInfo.InvariantInfo;
			string decimalString = currentInfo.NumberDecimalSeparator;
			int decimalIdx = engNumberString.IndexOf( decimalString );
			if ( decimalIdx != -1 ) 
			{
				// When the point would land after the last digit, it is dropped: "1.2" shifted by
				// one gives "12".
				int newDecimalPosition =  decimalIdx + expRemainder;
				strBldr.Remove( decimalIdx, decimalString.Length );
				if ( newDecimalPosition < strBldr.Length ) 
					strBldr.Insert( newDecimalPosition, decimalString );
			}
			// Zeros fill in when the shift passes the last digit: 120000 with "M2" is 1.2E+005,
			// shifted to "12" and padded to "120" for E+003.
			int padCountSignificantDigits = Math.Max( 0, expRemainder - significantDigits + 1 );
			if ( padCountSignificantDigits > 0 )
			{
				string padding = new string( '0', padCountSignificantDigits );
				strBldr.Append( padding );
			}

			if ( pos )
				exp -= expRemainder;
			else
				exp += expRemainder;

			string exponentSuffix = string.Empty;
			// The sign is restored for the SI lookup: 0.012 ends with exp 3 and newExp -3.
			int newExp = exp * ( pos ? 1 : -1 );
			string formatChars = GetFormatChars( format );

			// "A" and "S" use a prefix only when the exponent is within ±24, otherwise they fall
			// through to a numeric exponent; the one-letter forms put a space before the prefix,
			// "At" and "St" do not.
			if ( ( formatChars[ 0 ] == 'A' ) &&
				ExponentInSiRange( newExp ) )
			{
				if ( formatChars.Length == 1 )
					exponentSuffix = " ";
				exponentSuffix += GetPrefix( newExp );
			}
			else if ( ( formatChars[ 0 ] == 'S' ) &&
				ExponentInSiRange( newExp ) )
			{
				if ( formatChars.Length == 1 )
					exponentSuffix = " ";
				exponentSuffix += GetFullNamePrefix( newExp );
			}
			else
			{
				// Two-letter formats write a short exponent without '+' or padding, e.g. "E3" or
				// "E-3"; one-letter formats give "E+003".
				if ( formatChars.Length == 2 )
				{
					if ( pos )
						expSign = expSign.Substring( 0, 1 );
					exponentSuffix = string.Format( invariantCultureInfo, "{0}{1}", expSign, exp ); 
				}
				else
					exponentSuffix = string.Format( invariantCultureInfo, "{0}{1:000}", expSign, exp ); 
			}

			strBldr.Append( exponentSuffix );
			return strBldr.ToString(); 
		}
		private bool IsValidFormat( string format, object arg )
		{
			bool valid = false;
			
			// Engineering formatting in DateTime has completely different meaning than in other scenarios.
			// DateTime doesn't make sense but since its assignable to IFormattable we need to check explicitly
			if ( arg is DateTime )
				return false;

			// Only letters count, so "M3" and "3M" both reduce to "M".
			string formatString = GetFormatChars(format);

			if ( formatString.Length == 0 )
				return false;

			// Any letter run starting with U or u passes here; the number after it is checked only
			// when it is parsed.
			if( formatString[0] == 'U' || formatString[0] == 'u' )
				return true;

			switch ( formatString )
			{
				case "M" :
				case "m" :
				case "Mt" :
				case "mt" :
				case "A" :
				case "S" :
				case "At" :
				case "St" :
				case "O" :
				case "o" :
				case "B" :
				case "b" :
					valid = true;
					break;
			}

			return valid;
		}

		private static string GetFormatChars( string format ) 
		{
			StringBuilder formatChars = new StringBuilder();
			foreach ( char ch in format ) 
			{
				if ( Char.IsLetter( ch ) )
					formatChars.Append( ch );
			}

			return formatChars.ToString();
		}

		private static int GetSignificantDigits( string format )
		{
			int numSignificantDigits;
			StringBuilder significantDigits = new StringBuilder();
			foreach ( char ch in format ) 
			{
				// Every digit is concatenated regardless of position, so "M1t2" reads as 12.
				if ( Char.IsDigit( ch ) )
					significantDigits.Append( ch );
			}

			string strSigDigits = significantDigits.ToString();
			if ( strSigDigits.Length > 0 )
				numSignificantDigits = int.Parse( strSigDigits );
			else
				numSignificantDigits = s_defaultSignificantDigits;

			return numSignificantDigits;
		}

		#endregion

		private static string GetPrefix( int exponent )
		{
			string retVal = new SiPrefix( exponent ).Prefix;

			return retVal;
		}

		private static string GetFullNamePrefix( int exponent )
		{
			// Enum.GetName returns null for an exponent with no SiFullPrefix member; the "none"
			// member maps to an empty string.
			string retVal = Enum.GetName( typeof( SiFullPrefix ), exponent );
			if ( retVal == SiFullPrefix.none.ToString() )
				return string.Empty;

			return retVal;
		}

		private static bool ExponentInSiRange( int exponent )
		{
			if ( ( exponent > 24 ) || ( exponent < -24 ) ) 
				return false;
			return true;
		}
	}
}
