/*
 * Records where a call came from: a file path, member name and line number fixed at construction,
 * plus a class name that callers may set afterwards. Equality compares all four values.
 */
using System;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    public class CallerInfo
    {
        public CallerInfo(string callerFilePath, string callerMemeberName, int callerLineNumber)
        {
            CallerFileName = callerFilePath;
            CallerMemberName = callerMemeberName;
            CallerLineNumber = callerLineNumber;
        }

        public string CallerMemberName
        {
            get;
            protected set;
        }

        public string CallerFileName
        {
            get;
            protected set;
        }

        public int CallerLineNumber
        {
            get;
            protected set;
        }

        /// <summary>
        /// The constructor does not set this, so it stays null until assigned; two instances whose
        /// class names are both null still compare equal.
        /// </summary>
        public string CallerClassName
        {
            get;
            set;
        }

        public override bool Equals(object obj)
        {
            var item = obj as CallerInfo;
            if (null == item)
            {
                return false;
            }

            // string.Equals compares ordinally and treats two nulls as equal, so instances built
            // from the same values match even when some fields are null.
            if (string.Equals(CallerMemberName, item.CallerMemberName) && string.Equals(CallerFileName, item.CallerFileName))
            {
                if (CallerLineNumber.Equals(item.CallerLineNumber) && string.Equals(CallerClassName, item.CallerClassName))
                {
                    return true;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return $"{CallerClassName}.{CallerMemberName}  {CallerFileName} {CallerLineNumber}";
        }
    }
}
