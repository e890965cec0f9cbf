using System;
using System.Text;

namespace DYMO.Common
{
    public class VersionNumber : IEquatable<VersionNumber>
    {
        /// <summary>
        /// The fields are readonly and set only in the constructors, so an instance never changes
        /// and its hash code stays stable while it is stored in a hash-based collection.
        /// </summary>
        private readonly int _major;
        private readonly int _minor;
        private readonly int _build;
        private readonly int _revision;

        public int Major
        {
            get { return _major; }
        }

        public int Minor
        {
            get { return _minor; }
        }

        public int Build
        {
            get { return _build; }
        }

        public int Revision
        {
            get { return _revision; }
        }

        public VersionNumber(int major, int minor, int build, int revision)
        {
            _major = major;
            _minor = minor;
            _build = build;
            _revision = revision;
        }

        public VersionNumber(string version)
        {
            // A null or empty string leaves all four parts at their default of zero, giving
            // version 0.0.
            if (string.IsNullOrEmpty(version))
                return;
            // Missing trailing parts stay zero and parts after the fourth are ignored, so "3.1.7"
            // gives 3.1.7.0. Each present part goes through Int32.Parse, so a non-numeric or empty
            // segment such as the middle one in "1..2" throws FormatException.
            string[] numbers = version.Split('.');
            if (numbers.Length >= 1)
                _major = Int32.Parse(numbers[0]);
            if (numbers.Length >= 2)
                _minor = Int32.Parse(numbers[1]);
            if (numbers.Length >= 3)
                _build = Int32.Parse(numbers[2]);
            if (numbers.Length >= 4)
                _revision = Int32.Parse(numbers[3]);
        }

        public static bool operator !=(VersionNumber versionNumber1, VersionNumber versionNumber2)
        {
            return !Equals(versionNumber1, versionNumber2);
        }

        public static bool operator ==(VersionNumber versionNumber1, VersionNumber versionNumber2)
        {
            // Goes through static object.Equals, which returns true for two nulls and false when
            // only one side is null before calling the override, so comparing with null never
            // dereferences it.
            return Equals(versionNumber1, versionNumber2);
        }

        public static bool operator >=(VersionNumber versionNumber1, VersionNumber versionNumber2)
        {
            // All relational operators build on operator >, which reads both arguments' fields
            // directly, so they throw NullReferenceException when either side is null.
            return versionNumber1 > versionNumber2 || versionNumber1 == versionNumber2;
        }

        public static bool operator <(VersionNumber versionNumber1, VersionNumber versionNumber2)
        {
            return !(versionNumber1 > versionNumber2) && !(versionNumber1 == versionNumber2);
        }

        public static bool operator <=(VersionNumber versionNumber1, VersionNumber versionNumber2)
        {
            // As the negation of >, this is true for equal versions as well as for smaller ones.
            return !(versionNumber1 > versionNumber2);
        }

        public static bool operator >(VersionNumber versionNumber1, VersionNumber versionNumber2)
        {
            if (versionNumber1._major > versionNumber2._major)
                return true;
            if (versionNumber1._major < versionNumber2._major)
                return false;

            if (versionNumber1._minor > versionNumber2._minor)
                return true;
            if (versionNumber1._minor < versionNumber2._minor)
                return false;

            if (versionNumber1._build > versionNumber2._build)
                return true;
            if (versionNumber1._build < versionNumber2._build)
                return false;

            if (versionNumber1._revision > versionNumber2._revision)
                return true;
            return false;
        }

        public bool Equals(VersionNumber versionNumber)
        {
            // This uses operator ==, which ends in static object.Equals and returns false for a
            // null argument without calling back into this method.
            if (versionNumber == null)
                return false;

            if (_major != versionNumber._major)
                return false;
            if (_minor != versionNumber._minor)
                return false;
            if (_build != versionNumber._build)
                return false;
            if (_revision != versionNumber._revision)
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a VersionNumber becomes null through the as cast and so
            // compares unequal.
            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as VersionNumber);
        }

		[NoCoverage]
        public override int GetHashCode()
        {
            int result = _major;
            result = 29 * result + _minor;
            result = 29 * result + _build;
            result = 29 * result + _revision;
            return result;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_major);
            sb.Append('.');
            sb.Append(_minor);

            if (_build > 0 || _revision > 0)
            {
                sb.Append('.');
                sb.Append(_build);
            }

            if (_revision > 0)
            {
                sb.Append('.');
                sb.Append(_revision);
            }
            return sb.ToString();
        }
    }
}
