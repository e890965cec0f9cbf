/*
 * Wraps the COM fixer from AddressFixerLib. It trims the address, passes itself as the ILogger so
 * the library's messages go to Trace, and rethrows any COMException as the address-fixer exception
 * type, carrying the HRESULT with its top bit cleared. FixAddressQuick also runs the result
 * through StandardizeAddress, which reworks periods and commas line by line when
 * LeaveOutPunctuation is set and then applies upper, lower or mixed case. Mixed case uses a
 * built-in word table plus an optional table from the caller. FixAddresses queues a thread-pool
 * fix for each of up to ten addresses and shows AddressFixerForm modally while results are posted
 * back through each FixingInfo's dispatcher. After the dialog closes, it marks every item
 * cancelled and builds the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AddressFixerLib;
using System.Runtime.InteropServices;
using DYMO.Common;
using System.Windows.Interop;
using System.Windows;
using System.Threading;
using System.Collections.ObjectModel;
using System.Collections;
using System.Diagnostics;

namespace DYMO.AddressFixer
{
    public class AddressFixer : ILogger
    {
        /// <summary>
        /// Built once per process from the resource string and shared by all instances; it is
        /// consulted before the caller's table.
        /// </summary>
        private static readonly Dictionary<string, string> _defaultMixCaseDict = InitDefaultMixCaseDict();
        private readonly AddressStandardization _standardization;
        private readonly bool _leaveOutPunctuation;
        /// <summary>
        /// Mixed-case overrides supplied by the caller; may be null, in which case only the
        /// built-in table applies.
        /// </summary>
        private readonly IDictionary<string, string> _mixCaseDict;

        private static Dictionary<string, string> InitDefaultMixCaseDict()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            // The resource is a flat '|'-separated list read as key, value, key, value. Trimmed
            // keys overwrite earlier duplicates, and an odd field count makes a[i + 1] run past
            // the end and throw.
            string[] a = Resources.MixCaseDict.Split(new char[] { '|' });
            for (int i = 0; i < a.Length; i += 2)
            {
                d[a[i].Trim()] = a[i + 1].Trim();
            }
            return d;
        }

        public IDictionary<string, string> MixCaseDict
        {
            get { return _mixCaseDict; }
        }

        public AddressStandardization Standardization
        {
            get { return _standardization; }
        }

        public bool LeaveOutPunctuation
        {
            get { return _leaveOutPunctuation; }
        }

        public AddressFixer(AddressStandardization standardization, bool leaveOutPunctuation, IDictionary<string, string> mixCaseDict)
        {
            _standardization = standardization;
            _leaveOutPunctuation = leaveOutPunctuation;
            _mixCaseDict = mixCaseDict;
        }

        /// <summary>
        /// Clearing bit 31 turns a failure HRESULT into a non-negative code; for example,
        /// 0x80000003 becomes 3. The result is then used as a FixResultEnum or FixError value.
        /// </summary>
        internal static int HResultToErrorCode(int hResult)
        {
            return hResult & int.MaxValue;
        }

        public string FixAddressQuick(string address)
        {
            AddressFixerLib.AddressFixer fixer = new AddressFixerLib.AddressFixer();
            try
            {
                // Passing this as the logger routes the library's log calls to the Trace methods
                // at the end of the class.
                string res = fixer.FixAddressQuick(address.Trim(), this);
                res = StandardizeAddress(res);
                return res;
            }
            catch (COMException ex)
            {
                throw new AddressFixerExсeption(HResultToErrorCode(ex.ErrorCode));
            }
        }

        public IFixedAddress FixAddress(string address)
        {
            AddressFixerLib.AddressFixer fixer = new AddressFixerLib.AddressFixer();
            try
            {
                // Unlike FixAddressQuick, this returns the library result without
                // StandardizeAddress.
                return fixer.FixAddress(address.Trim(), this);
            }
            catch (COMException ex)
            {
                throw new AddressFixerExсeption(HResultToErrorCode(ex.ErrorCode));
            }
        }


        /// <summary>
        /// addresses is enumerated more than once (Take, then Skip or the full AddRange), so it
        /// should yield the same items each time.
        /// </summary>
        IEnumerable<string> FixAddressesInternal(Window ownerWindow, System.Windows.Forms.IWin32Window ownerForm, IEnumerable<string> addresses, Action help)
        {
            var fixingInfo = new ObservableCollection<FixingInfo>();
            // Only the first ten addresses are queued and shown. On OK the result holds those,
            // followed by the later addresses unchanged; on Cancel every input address is returned
            // unchanged.
            foreach (var address in addresses.Take(10))
            {
                var info = new FixingInfo(this, address, null, FixError.NoError);
                fixingInfo.Add(info);
                // Each work item gets its own copy of the address and its FixingInfo as state, so
                // fixes run in parallel while the dialog is already showing.
                string addr = address;
                ThreadPool.UnsafeQueueUserWorkItem((fi) =>
                {
                    FixAddressInBackground(fi , addr);
                }, info);
            }
            var form = new AddressFixerForm(null, this, fixingInfo, help);           
            // A WPF owner is set directly; a WinForms owner can only be linked by its handle
            // through WindowInteropHelper.
            if (ownerWindow != null)
                form.Owner = ownerWindow;
            else
                if (ownerForm != null)
                {
                    var wih = new WindowInteropHelper(form);
                    wih.Owner = ownerForm.Handle;
                }
            List<string> res = new List<string>(fixingInfo.Count);
            // ShowDialog blocks here while background results keep arriving through the
            // dispatcher.
            var ok = form.ShowDialog().Value;
            foreach (var item in fixingInfo)
            {
                // Marking every item cancelled after the dialog closes stops queued or running
                // fixes from posting updates once the results have been read.
                item.IsCancelled = true;
            }
            if (ok)
            {
                foreach (var item in fixingInfo)
                {
                    // An item with no fixed result, such as one that failed or was still running,
                    // keeps its original text.
                    if (string.IsNullOrEmpty(item.ResultAddress))
                        res.Add(item.OriginalAddress);
                    else
                        res.Add(item.ResultAddress);
                }
                res.AddRange(addresses.Skip(fixingInfo.Count));
            }
            else
                res.AddRange(addresses);
            return res;
        }

        public IEnumerable<string> FixAddresses(Form parent, IEnumerable<string> addresses, Action help)
        {
            return FixAddressesInternal(null, parent, addresses, help);
        }

        public IEnumerable<string> FixAddresses(Window parent, IEnumerable<string> addresses, Action help)
        {
            return FixAddressesInternal(parent, null, addresses, help);
        }

        /// <summary>
        /// Runs on a thread-pool thread. Cancellation is checked before the slow COM call and again
        /// before posting, and the update goes through the info's dispatcher so UpdateFixedAddress
        /// runs on its thread. On a COMException, res stays null and error holds the cleared code
        /// cast to FixError.
        /// </summary>
        void FixAddressInBackground(object fixingInfo, string address)
        {
            var info = fixingInfo as FixingInfo;
            IFixedAddress res = null;
            FixError error = FixError.NoError;
            if (info.IsCancelled)
                return;
            try
            {
                var fixer = new AddressFixerLib.AddressFixer();
                res = fixer.FixAddress(address.Trim(), this);
            }
            catch (COMException ex)
            {
                error = (FixError)HResultToErrorCode(ex.ErrorCode);
            }
            if (!info.IsCancelled)
                info.Dispatcher.BeginInvoke((Action)(() =>
                {
                    info.UpdateFixedAddress(res, error);
                }));
        }

        public string StandardizeAddress(string result)
        {
            // Punctuation is handled before case, so table lookups see words after periods and
            // commas have been processed; the final result is trimmed.
            return FixCase(FixPunctuation(result)).Trim();
        }

        string FixCase(string str)
        {
            // Any standardization value other than these three yields an empty string.
            switch (_standardization)
            {
                case AddressStandardization.UpperCase:
                    return str.ToUpper();
                case AddressStandardization.LowerCase:
                    return str.ToLower();
                case AddressStandardization.MixedCase:
                    return FixMixedCase(str);
                default:
                    return "";
            }
        }

        private string FixMixedCase(string str)
        {
            var sb = new StringBuilder();
            // Each line is split on single spaces, so runs of spaces give empty words that pass
            // through unchanged and keep the spacing. Words are rejoined with one space, each line
            // ends with a newline, and the final Trim drops the last newline; for example, "12
            // main st" gives "12 Main St" before the table lookups.
            foreach (var line in Tools.SeparateStringToLines(str))
            {
                var words = line.Split(' ');
                for (int i = 0; i < words.Length; i++)
                {
                    sb.Append(FixMixedCaseOneWord(words[i]));
                    if (i < words.Length - 1)
                        sb.Append(' ');
                    else
                        sb.AppendLine();
                }
            }
            return sb.ToString().Trim();
        }

        private string FixMixedCaseOneWord(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            // Capitalizes the first character and lowercases the rest; for example, "MCDONALD"
            // becomes "Mcdonald".
            string res = char.ToUpper(str[0]) + str.Substring(1).ToLower();
            // A word of four or more characters that starts with O' followed only by letters gets
            // its third character capitalized as well: "o'brien" becomes "O'brien" and then
            // "O'Brien". "O'b" is too short and stays as it is.
            if (res.Length > 3 && res[0] == 'O' && res[1] == '\'')
            {
                if (res.Substring(2).All(ch => (char.IsLetter(ch))))
                {
                    res = "O'" + char.ToUpper(str[2]) + res.Substring(3);
                }
            }
            // The built-in table is applied first and the caller's table second, so a caller entry
            // keyed on the built-in replacement can override it; keys must match the already
            // recased form.
            if (_defaultMixCaseDict.ContainsKey(res))
                res = _defaultMixCaseDict[res];
            if(_mixCaseDict != null)
                if (_mixCaseDict.ContainsKey(res))
                    res = _mixCaseDict[res];
            return res;
        }

        private string FixPunctuation(string str)
        {
            // With LeaveOutPunctuation off, the text is returned as is, without even trimming.
            if (!LeaveOutPunctuation)
                return str;
            var sb = new StringBuilder();
            foreach (var line in Tools.SeparateStringToLines(str))
            {
                sb.AppendLine(FixPunctuationLine(line));
            }
            return sb.ToString().Trim();
        }

        private static string FixPunctuationLine(string str)
        {

            // Periods and commas are handed to Tools.ReplaceChars with a single space. The loop
            // then collapses each run of spaces into one, so "A   B" becomes "A B", and Trim drops
            // any leading or trailing space.
            string tmp = Tools.ReplaceChars(str, new char[] { '.', ',' }, " ");
            var sb = new StringBuilder(tmp.Length);
            int n = tmp.Length;
            int i = 0;
            while (i < n)
            {
                if (tmp[i] == ' ')
                {
                    for(; (i < n) && (tmp[i] == ' ') ; ++i);
                    sb.Append(' ');
                }
                else
                    sb.Append(tmp[i++]);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// These ILogger members receive messages from the COM fixer through the this argument and
        /// write them to System.Diagnostics.Trace.
        /// </summary>
        public void LogInfo(string message)
        {
            Trace.TraceInformation(message);
        }

        public void LogWarning(string message)
        {
            Trace.TraceWarning(message);
        }

        public void LogError(string message)
        {
            Trace.TraceError(message);
        }
    }
}
