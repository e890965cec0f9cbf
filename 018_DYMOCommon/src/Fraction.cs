using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading;

namespace DYMO.Common
{
    /// <summary>
    /// Represents a fraction.  This class is immutable.
    /// </summary>
    public class Fraction : IComparable<Fraction>
    {
        /// <summary>
        /// The optional sign and whole part let both "15 1/2" and "-2 7/32" match; either slash or
        /// backslash may separate numerator and denominator.
        /// </summary>
        static Regex _fractionRegex = new Regex(@"[-]?[0-9]*[ ]*([0-9]+[/|\\][0-9]+){1}"); //match a mixed number or a fraction

        /// <summary>
        /// The value is _wholeNumber plus _numerator/_denominator; the denominator must stay
        /// nonzero for AsDouble and IsBase.
        /// </summary>
        int _wholeNumber;
        int _numerator; //the numerator of the fraction
        int _denominator; //the denominator of the fraction

        /// <summary>
        /// Gets whether this Fraction has a nonzero numerator
        /// </summary>
        public bool HasFraction { get { return _numerator != 0; } }

        /// <summary>
        /// Creates a new Fraction with value 0
        /// </summary>
        public Fraction()
            : this(0)
        { }

        /// <summary>
        /// Creates a new Fraction with the given double.  The fraction will have no rounding and will be fully reduced.
        /// </summary>
        /// <param name="value">The desired decimal value of the new Fraction.</param>
        public Fraction(double value)
            : this(value, -1)
        { }

        /// <summary>
        /// Creates a new Fraction with the given double.  The fraction will be fully reduced.
        /// </summary>
        /// <param name="value">The desired decimal value of the new Fraction.</param>
        /// <param name="roundTo">The denominator to which the fraction will be rounded, or -1 for no rounding.</param>
        public Fraction(double value, int roundTo)
            : this(value, roundTo, true)
        { }

        /// <summary>
        /// Creates a new Fraction with the given double.
        /// </summary>
        /// <param name="value">The desired decimal value of the new Fraction.</param>
        /// <param name="roundTo">The denominator to which the fraction will be rounded, or -1 for no rounding.</param>
        /// <param name="reduce">Whether to fully reduce the fraction</param>
        public Fraction(double value, int roundTo, bool reduce)
        {
            // Values with more than 7 decimal places are truncated, not rounded, before
            // conversion, which keeps the numerator within int range in ToFraction.
            double doubleVal = value;
            //truncate decimal sent in if greater than 7 decimal places
            string[] s = value.ToString("0.###############").Split(new char[] { '.', ',' });
            if (s.Length == 2 && s[1].Length > 7)
            {
                s[1] = s[1].Substring(0, 7); //truncate
                // The truncated text is parsed back with the UI culture's separator, while the
                // split above accepts either '.' or ','.
                doubleVal = double.Parse(s[0] + System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator + s[1], System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat);
            }

            // Conversion first, then rounding, then reduction; rounding works on the exact
            // denominator so reducing afterwards can still shrink it.
            ToFraction(doubleVal);

            RoundTo(roundTo);
            if (reduce)
                Reduce();
        }

        /// <summary>
        /// Creates a new Fraction with the given string.  The fraction will have no rounding and will be fully reduced.
        /// </summary>
        /// <param name="value">The desired value of the new Fraction.</param>
        public Fraction(string value)
            : this(value, -1)
        { }

        /// <summary>
        /// Creates a new Fraction with the given string.  The fraction will be fully reduced.
        /// </summary>
        /// <param name="value">The desired value of the new Fraction.</param>
        /// <param name="roundTo">The denominator to which the fraction will be rounded, or -1 for no rounding.</param>
        public Fraction(string value, int roundTo)
            : this(value, roundTo, true)
        { }

        /// <summary>
        /// Creates a new Fraction with the given string.
        /// </summary>
        /// <param name="value">The desired decimal value of the new Fraction.</param>
        /// <param name="roundTo">The denominator to which the fraction will be rounded, or -1 for no rounding.</param>
        /// <param name="reduce">Whether to fully reduce the fraction</param>
        public Fraction(string value, int roundTo, bool reduce)
        {
            // Plain numbers are parsed with the UI culture; anything else must match the fraction
            // pattern across the whole input.
            if (Tools.IsNumeric(value))
            {
                ToFraction(double.Parse(value, Thread.CurrentThread.CurrentUICulture.NumberFormat));
            }
            else if (this.MatchesWholeWord(value, Fraction._fractionRegex))
            {
                // "3/8" splits into two parts and "1 3/8" into three; extra spaces give empty
                // parts that fail to parse and raise FormatException.
                string[] parts = value.Split(new char[]
                   {
                       ' ',
                       '\\',
                       '/'
                   });
                if (parts.Length == 2)
                {
                    try
                    {
                        this._wholeNumber = 0;
                        this._numerator = int.Parse(parts[0]);
                        this._denominator = int.Parse(parts[1]);
                    }
                    catch (FormatException)
                    {
                        throw new FormatException(string.Format("Input string was not in correct format. input = {0}", value));
                    }
                }
                else if (parts.Length == 3)
                {
                    try
                    {
                        this._wholeNumber = int.Parse(parts[0]);
                        this._numerator = int.Parse(parts[1]);
                        this._denominator = int.Parse(parts[2]);
                        if (parts[0].StartsWith("-"))
                            this._numerator = -this._numerator;
                    }
                    catch (FormatException)
                    {
                        throw new FormatException(string.Format("Input string was not in correct format. input = {0}", value));
                    }
                }
                else
                {
                    throw new FormatException(string.Format("Input string was not in correct format. input = {0}", value));
                }
            }
            else
            {
                throw new FormatException(string.Format("Input string was not in correct format. input = {0}", value));
            }
            // Rounding and reduction run the same way for both decimal and fraction input.
            RoundTo(roundTo);
            if (reduce)
            {
                Reduce();
            }
        }



        /// <summary>
        /// Gets the value of this Fraction as a double.
        /// </summary>
        public double AsDouble()
        {
            return _wholeNumber + ((double)_numerator / (double)_denominator);
        }

        /// <summary>
        /// Gets the value of this Fraction as a double rounded "normally" to the given num decimals.
        /// </summary>
        /// <param name="numDecimals">The number of decimal places to round to</param>
        /// <returns>The rounded value as a double</returns>
        public double AsDouble(int numDecimals)
        {
            double doubleValue = _wholeNumber + ((double)_numerator / (double)_denominator);
            // Rounds through a format string and parses back with the current culture; 2.675 with
            // two decimals gives the formatted value and then that double.
            return double.Parse(string.Format(BuildDoubleFormatString(numDecimals), doubleValue));
        }

        /// <summary>
        /// Gets whether the base passed in is a multiple of the denominator of this fraction
        /// </summary>
        /// <param name="baseInt"></param>
        public bool IsBase(int baseInt)
        {
            // True when the denominator divides baseInt; 3/8 is a base of 16 but not of 12.
            return (baseInt % _denominator) == 0;
        }

        /// <summary>
        /// Converts this Fraction to a decimal string with the given number of decimals.
        /// </summary>
        public string ToDoubleString(int numDecimals)
        {
            return string.Format(BuildDoubleFormatString(numDecimals), this.AsDouble());
        }

        private string BuildDoubleFormatString(int numDecimals)
        {
            //holds new strign to display in decimal textbox
            StringBuilder newString = new StringBuilder();
            // Produces a pattern such as "{0:0.00}" for two decimals; zero decimals gives
            // "{0:0.}".
            newString.Append("{0:0."); //start with the part you want to display before the decimal                

            for (int i = 0; i < numDecimals; i++)
                newString.Append("0"); //add on zeros for number of decimal places you want to display

            newString.Append("}"); //close it off

            return newString.ToString();
        }

        //matches whole word type
        //==> example : 15 1/2, -2 7/32 will be matched
        // 3 1/2 3/32 will not be matched
        private bool MatchesWholeWord(string input, Regex regex)
        {
            // Only a match spanning the whole input counts, so "3 1/2 3/32" is rejected though it
            // contains matches.
            var mm = from Match m in regex.Matches(input)
                     where m.Length == input.Length
                     select m;

            return mm.Count() > 0;
        }

        /// <summary>
        /// Converts a double to a Fraction value
        /// </summary>
        /// <param name="value">the double to convert</param>
        void ToFraction(double value)
        {
            // Whole and decimal parts come from the current culture's text form of the value, so
            // the separator used here must match that culture.
            string decSep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            //get whole part of number
            string number = value.ToString("0.###############");
            if (!number.Contains(decSep)) //if a whole number
            {
                // A value with no decimal separator is stored as whole/1 with a zero numerator.
                _wholeNumber = (int)value;
                _numerator = 0;
                _denominator = 1;
            }
            else
            {
                string[] s = number.Split(decSep.ToCharArray());
                _wholeNumber = int.Parse(s[0]);

                //convert to faction

                int decimalDigits = int.Parse(s[1]);
                int decimalPlaces = s[1].Length;
                int scale = (int)Math.Pow(10, decimalPlaces);
                int gcd = GetGCD(decimalDigits, scale);

                _numerator = decimalDigits / gcd;
                _denominator = scale / gcd;
                if (s[0].StartsWith("-"))
                    _numerator = -_numerator;
            }
        }

        /// <summary>
        /// Fully reduces this Fraction
        /// </summary>
        void Reduce()
        {
            // A zero numerator gives a GCD equal to the denominator, which reduces 0/8 to 0/1.
            int gcd = GetGCD(_numerator, _denominator); //find greatest divisor for both numerator and denominator
            _numerator /= gcd; //reduce the numerator
            _denominator /= gcd; //reduce the denominator

            //add wholeNumber, set numerator = 0 if 
            if (Math.Abs(_numerator) == _denominator)
            {
                _wholeNumber += _numerator;
                _numerator = 0;
            }

        }

        /// <summary>
        /// Computes the greatest common dvisor of two given integers
        /// </summary>
        /// <param name="a">The first integer</param>
        /// <param name="b">The second integer</param>
        /// <returns>The greatest common divisor of two given integers</returns>
        int GetGCD(int a, int b)
        {
            // Euclid's algorithm; GetGCD(12, 18) passes (18, 12), (12, 6), (6, 0) and returns 6.
            int temp;

            //Euclid algorithm
            while (b != 0) //while b not yet 0
            {
                temp = a % b;
                a = b;
                b = temp;
            }
            return Math.Abs(a); //when b = 0 then a = GCD
        }

        /// <summary>
        /// Rounds this Fraction to the given denominator
        /// </summary>
        /// <param name="roundTo">The denominator to which the fraction will be rounded, or -1 for no rounding.</param>
        void RoundTo(int roundTo)
        {
            // Scales the numerator to the new denominator; 3/8 rounded to 4 gives 1.5, rounded to
            // 2 (banker's rounding), so 2/4 before reduction.
            if (roundTo != -1)
            {
                double quotient = (roundTo) / ((double)_denominator);

                _denominator = roundTo;
                _numerator = (int)System.Math.Round(_numerator * quotient);
            }
        }

        //operators
        public static Fraction operator +(Fraction f1, Fraction f2) { return new Fraction(f1.AsDouble() + f2.AsDouble()); }
        public static Fraction operator -(Fraction f1, Fraction f2) { return new Fraction(f1.AsDouble() - f2.AsDouble()); }
        public static Fraction operator /(Fraction f1, Fraction f2) { return new Fraction(f1.AsDouble() / f2.AsDouble()); }
        public static Fraction operator *(Fraction f1, Fraction f2) { return new Fraction(f1.AsDouble() * f2.AsDouble()); }
        public static bool operator <(Fraction f1, Fraction f2) { return f1.AsDouble() < f2.AsDouble(); }
        public static bool operator >(Fraction f1, Fraction f2) { return f1.AsDouble() > f2.AsDouble(); }
        public static bool operator <=(Fraction f1, Fraction f2) { return f1.AsDouble() <= f2.AsDouble(); }
        public static bool operator >=(Fraction f1, Fraction f2) { return f1.AsDouble() >= f2.AsDouble(); }
        /// <summary>
        /// Equality compares double values, so 1/2 equals 2/4; a null operand equals only null.
        /// </summary>
        public static bool operator ==(Fraction f1, Fraction f2) { return ReferenceEquals(f1, null) || ReferenceEquals(f2, null) ? ReferenceEquals(f1, f2) : f1.AsDouble() == f2.AsDouble(); }
        public static bool operator !=(Fraction f1, Fraction f2) { return !(f1 == f2); }
        public static implicit operator Fraction(double value) { return new Fraction(value); }
        public static implicit operator Fraction(string value) { return new Fraction(value); }
        public static implicit operator double(Fraction fraction) { return fraction.AsDouble(); }
        public static implicit operator string(Fraction fraction) { return fraction.ToString(); }

        /// <summary>
        /// Forms are "1 3/8", "3/8" or a bare whole number; values with a negative whole part and a
        /// fraction show the fraction without its own sign.
        /// </summary>
        public override string ToString()
        {
            StringBuilder newString = new StringBuilder();

            if (_wholeNumber != 0 && _numerator != 0)
            {
                newString.Append(_wholeNumber.ToString());
                newString.Append(" ");
                newString.Append(Math.Abs(_numerator));
                newString.Append("/");
                newString.Append(_denominator);
            }
            else if (_numerator != 0)
            {
                newString.Append(_numerator);
                newString.Append("/");
                newString.Append(_denominator);
            }
            else
            {
                newString.Append(_wholeNumber.ToString());
            }

            return newString.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Fraction))
                return false;

            return AsDouble().Equals((obj as Fraction).AsDouble());
        }
        /// <summary>
        /// Uses reference identity, so equal fractions may hash differently and should not serve as
        /// dictionary keys.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Orders by double value; a null other throws.
        /// </summary>
        public int CompareTo(Fraction other)
        {
            return AsDouble().CompareTo(other.AsDouble());
        }
    }
}
