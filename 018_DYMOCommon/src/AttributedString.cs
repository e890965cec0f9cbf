/*
 * Models text as an ordered list of runs, each pairing a substring with one attributes value of
 * type T. Range gives a normalized span, and AttributedStringElement is one run compared by text
 * and attributes. AttributedString is a sequence of runs that its public members never change,
 * while MutableAttributedString adds Clear, RemoveLast and Append, which merges an incoming run
 * into the previous one when their attributes are equal. Both string types share the static
 * GetElementsByRange slicing routine and the static Equals comparison. Operator + builds its
 * result by appending into a mutable copy and then wrapping that in a new AttributedString.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DYMO.Common;

namespace DYMO.Common {

    #region Range

    /// <summary>
    /// Value type describing a span by start index and length; the stored length is never negative.
    /// </summary>
    public struct Range {

        private readonly int _location;
        private readonly int _length;

        /// <summary>
        /// A negative length is read as a span ending at location: new Range(5, -3) stores location
        /// 2 and length 3, so NextIndex is 5.
        /// </summary>
        public Range(int location, int length) {
            if (length < 0) {
                _location = location + length;
                _length = -length;
            } else {
                _location = location;
                _length = length;
            }
        }

        /// <summary>
        /// Exclusive end of the span, which the slicing code compares run boundaries against.
        /// </summary>
        public int NextIndex {
            get {
                return _location + _length;
            }
        }
        public int Location {
            get {
                return _location;
            }
        }
        public int Length {
            get {
                return _length;
            }
        }
    }
    #endregion

    #region AttributedStringElement<T>

    /// <summary>
    /// One run of text with a single attributes value; no member changes either field after
    /// construction.
    /// </summary>
    public class AttributedStringElement<T> : IEquatable<AttributedStringElement<T>> {

        private readonly string _string;
        private readonly T _attributes;

        public string String {
            get {
                return _string;
            }
        }

        public T Attributes {
            get {
                return _attributes;
            }
        }

        public AttributedStringElement(string str, T attributes) {
            _string = str;
            _attributes = attributes;
        }

        public bool Equals(AttributedStringElement<T> attributedStringElement) {

            if (attributedStringElement == null) {
                return false;
            }

            // Both the text and the attributes must match; attributes go through object.Equals, so
            // null attributes on both sides count as equal.
            return string.Equals(_string, attributedStringElement._string) &&
                   object.Equals(_attributes, attributedStringElement._attributes);

        }

        public override bool Equals(object obj) {

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            return Equals(obj as AttributedStringElement<T>);
        }

        /// <summary>
        /// Hashes only the text, which stays consistent with Equals because elements that are equal
        /// always have equal text.
        /// </summary>
        [NoCoverage]
        public override int GetHashCode()
        {
            if (_string == null) {
                return 0;
            }

            return _string.GetHashCode();
        }

    }
    #endregion

    #region AttributedString<T>

    /// <summary>
    /// No public member adds, removes or replaces runs; only the protected Add and List give a
    /// subclass access to the list.
    /// </summary>
    public class AttributedString<T> : IAttributedString<T>, IEquatable<AttributedString<T>> {

        /// <summary>
        /// Shared instance with no runs, built through the private parameterless constructor.
        /// </summary>
        public static AttributedString<T> Empty  = new AttributedString<T>();
        readonly List<AttributedStringElement<T>> _list;

        AttributedString() {
            _list = new List<AttributedStringElement<T>>();
        }

        /// <summary>
        /// An empty string produces no run at all, so IsEmpty is true and no zero-length element
        /// enters the list.
        /// </summary>
        public AttributedString(string str, T attributes) {

            _list = new List<AttributedStringElement<T>>();
            if (str != string.Empty) {
                _list.Add(new AttributedStringElement<T>(str, attributes));
            }
        }

        /// <summary>
        /// Holds only the runs, or parts of runs, that fall inside range, as returned by the
        /// source's own GetElementsByRange.
        /// </summary>
        public AttributedString(IAttributedString<T> attributedString, Range range) {

            _list = new List<AttributedStringElement<T>>(attributedString.GetElementsByRange(range));
        }

        public AttributedString(IAttributedString<T> attributedString, int index, int count) {

            // Goes through Range, so a negative count selects the count characters that end at
            // index.
            Range r = new Range(index, count);
            _list = new List<AttributedStringElement<T>>(attributedString.GetElementsByRange(r));
        }

        public AttributedString(IAttributedString<T> attributedString) {

            _list = new List<AttributedStringElement<T>>(attributedString);
        }

        /// <summary>
        /// Copies the given sequence into a new list, so later changes to the caller's list do not
        /// show here.
        /// </summary>
        internal AttributedString(IEnumerable<AttributedStringElement<T>> list) {
            _list = new List<AttributedStringElement<T>>(list);
        }

        #region IAttributedString implementation

        IEnumerator<AttributedStringElement<T>> IEnumerable<AttributedStringElement<T>>.GetEnumerator() {
            return _list.GetEnumerator();
        }

        [NoCoverage]
        public IEnumerator GetEnumerator() {
            return _list.GetEnumerator();
        }

        public string String {
            get {
                // Each run's text is appended to the StringBuilder handed to the delegate, and
                // that builder's ToString is the result.
                return FP.FoldAcc(
                        _list,
                        delegate(AttributedStringElement<T> e, StringBuilder sb) { sb.Append(e.String); },
                        new StringBuilder()
                    ).ToString();
            }
        }

        public int Length {
            get {
                return FP.Fold(
                        _list,
                        delegate(AttributedStringElement<T> e, int v) { return v + e.String.Length; },
                        0
                    );
            }
        }

        #endregion

        protected List<AttributedStringElement<T>> List {
            get {
                return _list;
            }
        }

        public bool IsEmpty {
            get{
                return _list.Count == 0;
            }
        }

        public IEnumerable<AttributedStringElement<T>> Elements {
            get {
                return _list;
            }
        }

        protected void Add(AttributedStringElement<T> element) {
            _list.Add(element);
        }

        /// <summary>
        /// Walks the runs while tracking where each one starts. For runs 'ab' and 'cde', index 3
        /// misses the first run (0 to 2) and falls in the second, so the method returns its
        /// attributes and Range(2, 3). Negative indexes, and indexes at or past Length, throw
        /// IndexOutOfRangeException.
        /// </summary>
        public Pair<T, Range> GetAttributesAtIndex(int index) {

            int pos = 0;
            foreach(AttributedStringElement<T> element in _list) {
                if(index >= pos && index < pos + element.String.Length) {
                    Range r = new Range(pos, element.String.Length);
                    Pair<T, Range> res = new Pair<T, Range>(element.Attributes, r);
                    return res;
                }
                pos += element.String.Length;
            }

            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Counts runs, not characters; Length counts characters.
        /// </summary>
        public int getCount() {
            return _list.Count;
        }

        /// <summary>
        /// Slices a run sequence to range and keeps the attributes of each run it touches. Runs
        /// fully inside are reused as they are (case 0), and a run containing the whole range
        /// yields one substring (case 1). A run overlapping only the range start yields its tail
        /// (case 2), and one overlapping only the end yields its head (case 3). For runs 'abc' and
        /// 'defg' with Range(2, 3), 'abc' hits case 2 and gives 'c', and 'defg' hits case 3 and
        /// gives 'de'.
        /// </summary>
        static internal List<AttributedStringElement<T>> GetElementsByRange(IEnumerable<AttributedStringElement<T>> elements, Range range) {

            List<AttributedStringElement<T>> result = new List<AttributedStringElement<T>>();
            // An empty range returns an empty list even when its location falls inside a run.
            if (range.Length == 0) {
                return result;
            }

            int elementPosition = 0;
            foreach(AttributedStringElement<T> element in elements) {
                // Runs are visited in order, so once a run starts at or after the exclusive end,
                // no later run can overlap.
                if (elementPosition >= range.NextIndex) {
                    break;
                }

                // adjust element in relation to range position and length
                int elementNextPosition = elementPosition + element.String.Length;
                // Runs lying entirely before range.Location match none of the four cases and are
                // skipped, while elementPosition still advances past them.
                if (elementPosition>=range.Location && elementNextPosition<=range.NextIndex) {
                    // case 0.
                    result.Add(element);
                } else if (range.Location>=elementPosition && range.NextIndex<=elementNextPosition) {
                    // case 1.
                    result.Add(new AttributedStringElement<T>(element.String.Substring(range.Location-elementPosition, range.Length), element.Attributes));
                } else if (elementPosition<range.Location && range.Location<elementNextPosition) {
                    // case 2.
                    result.Add(new AttributedStringElement<T>(element.String.Substring(range.Location-elementPosition, elementNextPosition-range.Location), element.Attributes));
                } else if (elementPosition<range.NextIndex && range.NextIndex<elementNextPosition) {
                    // case 3.
                    result.Add(new AttributedStringElement<T>(element.String.Substring(0, range.NextIndex-elementPosition), element.Attributes));
                }

                elementPosition += element.String.Length;
            }

            return result;

        }

        public List<AttributedStringElement<T>> GetElementsByRange(Range range) {

            return GetElementsByRange(_list, range);
        }

        public IAttributedString<T> GetSubstring(Range range) {

            return new AttributedString<T>(GetElementsByRange(range));
        }

        // Override == to support comparing with null
        public static bool operator ==(AttributedString<T> attributedString1, IAttributedString<T> attributedString2) {
            // Delegates to the static Equals, which handles null on either side.
            return AttributedString<T>.Equals(attributedString1, attributedString2);
        }

        /// <summary>
        /// Copies str1 into a mutable string and appends str2, so the last run of str1 merges with
        /// the first run of str2 when their attributes are equal; the result is then wrapped as an
        /// AttributedString, and neither operand changes. 'ab'(bold) + ['cd'(bold), 'e'(plain)]
        /// gives 'abcd'(bold), 'e'(plain).
        /// </summary>
        public static AttributedString<T> operator + (AttributedString<T> str1, IAttributedString<T> str2) {

            MutableAttributedString<T> resultString = new MutableAttributedString<T>(str1);
            resultString.Append(str2);
            return new AttributedString<T>(resultString);
        }

        public static bool operator != (AttributedString<T> attributedString1, IAttributedString<T> attributedString2) {
            return !AttributedString<T>.Equals(attributedString1, attributedString2);
        }

        public bool Equals(AttributedString<T> attributedString) {

            return AttributedString<T>.Equals(this, attributedString);
        }

        /// <summary>
        /// Only another AttributedString&lt;T&gt; can compare equal here; for other types the cast
        /// yields null and the static Equals returns false.
        /// </summary>
        public override bool Equals(object obj) {

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            return Equals(obj as AttributedString<T>);
        }

        /// <summary>
        /// Two nulls are equal, and a null against a non-null is not. Otherwise, after the FP.Count
        /// check, both run lists are copied and compared pairwise in order. Because runs are not
        /// merged here, 'ab' as one run and 'a', 'b' as two runs with the same attributes compare
        /// unequal.
        /// </summary>
        public static bool Equals(IAttributedString<T> str1, IAttributedString<T> str2) {

            if(str1 == null && str2 == null) {
                return true;
            }

            // Covers both one-sided null cases: str1 set with str2 null, and str1 null, which at
            // this point implies str2 is not null.
            if((str1 != null && str2==null) || str1 == null) {
                return false;
            }

            if (FP.Count(str1) != FP.Count(str2)) {
                return false;
            }

            List<AttributedStringElement<T>> thisList = new List<AttributedStringElement<T>>(str1);
            List<AttributedStringElement<T>> objList = new List<AttributedStringElement<T>>(str2);
            for (int i = 0; i < thisList.Count; i++) {
                if (!thisList[i].Equals(objList[i])) {
                    return false;
                }
            }

            return true;
        }

        [NoCoverage]
        public override int GetHashCode()
        {
            // Hashes the runs in order, so equal strings have equal hash codes.
            int hash = 17;
            foreach (AttributedStringElement<T> element in _list) {
                // unchecked lets the multiply-add wrap around on overflow instead of throwing in a
                // checked context.
                hash = unchecked(hash * 31 + element.GetHashCode());
            }
            return hash;
        }
    }
    #endregion

    #region MutableAttributedString<T>

    /// <summary>
    /// Mutable counterpart of AttributedString with the same read members, plus operations that
    /// change the run list in place.
    /// </summary>
    public class MutableAttributedString<T> : IAttributedString<T> {

        readonly List<AttributedStringElement<T>> _list;

        public MutableAttributedString() {
            _list = new List<AttributedStringElement<T>>();
        }

        public MutableAttributedString(string str, T attributes) {

            _list = new List<AttributedStringElement<T>>();
            if (str != string.Empty) {
                _list.Add(new AttributedStringElement<T>(str, attributes));
            }
        }

        public MutableAttributedString(IAttributedString<T> attributedString, Range range) {

            _list = new List<AttributedStringElement<T>>(attributedString.GetElementsByRange(range));
        }

        public MutableAttributedString(IAttributedString<T> attributedString, int index, int count) {

            Range range = new Range(index, count);
            _list = new List<AttributedStringElement<T>>(attributedString.GetElementsByRange(range));
        }

        public MutableAttributedString(IAttributedString<T> attributedString) {

            _list = new List<AttributedStringElement<T>>(attributedString);
        }

        #region IAttributedString implementation

        IEnumerator<AttributedStringElement<T>> IEnumerable<AttributedStringElement<T>>.GetEnumerator() {
            return _list.GetEnumerator();
        }

        [NoCoverage]
        public IEnumerator GetEnumerator() {
            return _list.GetEnumerator();
        }

        public bool IsEmpty {
            get{
                return _list.Count == 0;
            }
        }

        public IEnumerable<AttributedStringElement<T>> Elements {
            get {
                return _list;
            }
        }

        public string String {
            get {
                // Builds the text by repeated string concatenation over the runs; an empty list
                // yields an empty string.
                string result = string.Empty;
                foreach(AttributedStringElement<T> element in _list) {
                    result += element.String;
                }
                return result;
            }
        }

        public int Length {
            get{
                // Sums the text lengths of all runs, giving zero for an empty list.
                int result = 0;
                foreach (AttributedStringElement<T> element in _list) {
                    result += element.String.Length;
                }
                return result;
            }
        }

        public Pair<T, Range> GetAttributesAtIndex(int index) {

            int pos = 0;
            foreach (AttributedStringElement<T> element in _list) {
                if (index >= pos && index < pos + element.String.Length) {
                    Range r = new Range(pos, element.String.Length);
                    Pair<T, Range> res = new Pair<T, Range>(element.Attributes, r);
                    return res;
                }
                pos += element.String.Length;
            }

            throw new IndexOutOfRangeException();
        }

        public List<AttributedStringElement<T>> GetElementsByRange(Range range) {

            return AttributedString<T>.GetElementsByRange(_list, range);
        }

        public IAttributedString<T> GetSubstring(Range range) {

            return new AttributedString<T>(GetElementsByRange(range));
        }

        #endregion

        #region MutableAttributedString stuff

        public void Clear() {
            _list.Clear();
        }

        /// <summary>
        /// Removes and returns the final run, or returns null when there are no runs.
        /// </summary>
        public AttributedStringElement<T> RemoveLast() {
            if (_list.Count == 0) {
                return null;
            }
            int index = _list.Count - 1;
            AttributedStringElement<T> element = _list[index];
            _list.RemoveAt(index);
            return element;
        }

        /// <summary>
        /// Empty input is ignored, and input appended to an empty list is copied as is. Otherwise,
        /// if the last run's attributes equal those of the first incoming run, the two are replaced
        /// by one run with their text joined, followed by the remaining incoming runs; if not, all
        /// incoming runs are appended unmerged. Only that one boundary is merged, never runs inside
        /// attrString.
        /// </summary>
        public void Append(IAttributedString<T> attrString) {

            if (attrString.IsEmpty) {
                return;
            }

            if (_list.Count == 0) {
                _list.AddRange(attrString);
                return;
            }

            AttributedStringElement<T> lastElement = _list[_list.Count-1];
            AttributedStringElement<T> firstElement = FP.First(attrString);
            if (lastElement.Attributes.Equals(firstElement.Attributes)) {
                AttributedStringElement<T> newElement = new AttributedStringElement<T>(lastElement.String + firstElement.String, lastElement.Attributes);
                _list[_list.Count-1] = newElement;
                foreach(AttributedStringElement<T> element in FP.Skip(attrString, 1)) {
                    _list.Add(element);
                }
                return;
            }

            _list.AddRange(attrString);
        }

        /// <summary>
        /// Goes through the string constructor, so an empty str adds nothing.
        /// </summary>
        public void Append(string str, T attributes) {

            Append(new AttributedString<T>(str, attributes));
        }
        #endregion

        #region == and != from MutableAttributedString

        // Override == to support comparing with null
        public static bool operator ==(MutableAttributedString<T> attributedString1, IAttributedString<T> attributedString2) {
            return AttributedString<T>.Equals(attributedString1, attributedString2);
        }

        public static bool operator != (MutableAttributedString<T> attributedString1, IAttributedString<T> attributedString2) {
            return !AttributedString<T>.Equals(attributedString1, attributedString2);
        }

        [NoCoverage]
        public override int GetHashCode()
        {
            // Same ordered hash as AttributedString, so the value changes whenever the run list is
            // modified.
            int hash = 17;
            foreach (AttributedStringElement<T> element in _list) {
                hash = unchecked(hash * 31 + element.GetHashCode());
            }
            return hash;
        }

        /// <summary>
        /// Compares through the == operator after an IAttributedString cast. A
        /// MutableAttributedString and an AttributedString holding equal runs are therefore equal
        /// here, whereas AttributedString.Equals(object) requires an AttributedString.
        /// </summary>
        public override bool Equals(object obj) {

            if (ReferenceEquals(this, obj)) {
                return true;
            }

            return this == obj as IAttributedString<T>;
        }
        #endregion
    }
    #endregion
}
