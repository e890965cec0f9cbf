/*
 * Holds the settings that identify a linked data file: file name, table, connection string and
 * whether the first line is a header. It is serializable, can be built from a DymoOleDataSource,
 * and is compared by value.
 */
using System;


namespace DYMO.WPFCommon.DataSourceClasses
{
    [Serializable]
    public class LinkFile
    {
        public String DataFileName { get; set; }

        public String TableName { get; set; }

        public String ConnectionString { get; set; }

        public Boolean IsFirstLineHeader { get; set; }

        /// <summary>
        /// Two instances are equal when all three strings match by ordinal comparison and the
        /// header flags match. A null or non-LinkFile argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            LinkFile toCompareWith = obj as LinkFile;
            if (toCompareWith == null) return false;

            bool equals = false;

            // Any of these three strings may be null on either instance; they are compared
            // by value.
            if (String.Equals(DataFileName, toCompareWith.DataFileName) &&
                String.Equals(TableName, toCompareWith.TableName) &&
                String.Equals(ConnectionString, toCompareWith.ConnectionString))
            {
                if (IsFirstLineHeader.Equals(toCompareWith.IsFirstLineHeader))
                {
                    equals = true;
                }
            }

            return equals;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public LinkFile()
        {

        }

        public LinkFile(DymoOleDataSource source)
        {
            ConnectionString = source.ConnectionString;

            DataFileName = source.DataFileName;

            // When the source does not support header lines, false is always stored, so such links
            // compare equal whatever the source's own flag says.
            IsFirstLineHeader = source.IsHeaderLineSupported ? source.IsFirstLineHeader : false;

            TableName = source.TableName;
        }
    }
}
