/*
 * Wraps a sequence of paper descriptions so callers can enumerate them, fetch one by exact name,
 * or ask whether a name is present. The sequence is kept as given, not copied, and every lookup
 * enumerates it again.
 */
using System.Collections;
using System.Collections.Generic;

using DYMO.Common;
using DYMO.Managed;
using DYMO.CALROREX.Runtime.PrinterSupport;

namespace DYMO.CALROREX.Runtime
{
    public class PrinterPapers<T> : IEnumerable<T> where T : class, IPaperInfo
    {
		public PrinterPapers(IEnumerable<T> papers)
		{
            _papers = papers;
        }
        
        public IEnumerator<T> GetEnumerator()
        {
            return _papers.GetEnumerator();
        }

        [NoCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public T this[string paperName]
        {
            get
            {
				// The name match uses string ==, so it is exact and case-sensitive.
				var papers = FP.Find<T>(_papers, pi => pi.Name == paperName);
				return papers.First;
            }
        }

        public bool IsPaperSupported(string paperName)
        {
            // A null from the indexer counts as unsupported.
            return this[paperName] == null ? false : true;
        }

        readonly IEnumerable<T> _papers;
    }
}
