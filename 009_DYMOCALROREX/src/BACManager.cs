/*
 * Saves and restores per-printer settings as XML. Each PrinterPersistInfo is an immutable snapshot
 * of eight values, either copied from a live ICalrorexPrinter or supplied one by one when read
 * back. PrinterPersistInfos holds a list of these snapshots and, through IXmlSerializable, writes
 * one Printer element per entry with its fields as child elements in a fixed order, then reads
 * them back in that same order. The last three fields are optional on read, so records that lack
 * them still load with empty names and false.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;


namespace DYMO.CALROREX
{
  /// <summary>
  /// PrinterPersistInfo
  /// </summary>
  public class PrinterPersistInfo
  {
    private readonly string _printerName;
    private readonly Common.RollSelection _roll;
    private readonly bool _useAutoRoll;
    private readonly string _insertedLabelInfoId;
    private readonly bool _isCurrent;
    private readonly string _lastUsedSavedFileName;
    private readonly string _lastUsedLayoutFileName;
    private readonly bool _isLastUsedLabelSaved;

    /// <summary>
    /// Copies each value from the printer at construction, so later changes to the printer do not
    /// reach this snapshot.
    /// </summary>
    public PrinterPersistInfo(ICalrorexPrinter printer)
    {
      _printerName = printer.Name;
      _roll = printer.Roll;
      _useAutoRoll = printer.UseAutoRoll;
      _insertedLabelInfoId = printer.InsertedLabelInfoId;
      _isCurrent = printer.IsCurrent;
      _lastUsedSavedFileName = printer.LastUsedSavedFileName;
      _lastUsedLayoutFileName = printer.LastUsedLayoutFileName;
      _isLastUsedLabelSaved = printer.IsLastUsedLabelSaved;
    }

    /// <summary>
    /// Used by ReadXml to rebuild a snapshot from the parsed element values.
    /// </summary>
    public PrinterPersistInfo(string printerName, Common.RollSelection roll, bool useAutoRoll, string insertedLabelInfoId, bool isCurrent, string lastUsedSavedFileName, string lastUsedLayoutFileName, bool isLastUsedLabelSaved)
    {
      _printerName = printerName;
      _roll = roll;
      _useAutoRoll = useAutoRoll;
      _insertedLabelInfoId = insertedLabelInfoId;
      _isCurrent = isCurrent;
      _lastUsedSavedFileName = lastUsedSavedFileName;
      _lastUsedLayoutFileName = lastUsedLayoutFileName;
      _isLastUsedLabelSaved = isLastUsedLabelSaved;
    }

    public bool IsCurrent
    {
      get { return _isCurrent; }
    }

    public string InsertedLabelInfoId
    {
      get { return _insertedLabelInfoId; }
    }

    public bool UseAutoRoll
    {
      get { return _useAutoRoll; }
    }

    public Common.RollSelection Roll
    {
      get { return _roll; }
    }

    public string PrinterName
    {
      get { return _printerName; }
    }

    public bool IsLastUsedLabelSaved
    {
      get { return _isLastUsedLabelSaved; }
    }

    public string LastUsedLayoutFileName
    {
      get { return _lastUsedLayoutFileName; }
    }

    public string LastUsedSavedFileName
    {
      get { return _lastUsedSavedFileName; }
    }
  }

  /// <summary>
  /// Keeps the snapshots in the order they were supplied or read, and both enumeration and WriteXml
  /// follow that order.
  /// </summary>
  public class PrinterPersistInfos : IEnumerable<PrinterPersistInfo>, IXmlSerializable
  {
    #region fields

    private readonly List<PrinterPersistInfo> _infos;
    /// <summary>
    /// These are the element names of the XML form; renaming any of them leaves previously written
    /// data unreadable by ReadXml.
    /// </summary>
    private const string PrinterTag = "Printer";
    private const string PrinterNameTag = "PrinterName";
    private const string RollTag = "Roll";
    private const string UseAutoRollTag = "UseAutoRoll";
    private const string InsertedLabelInfoIdTag = "InsertedLabelInfoId";
    private const string IsCurrentTag = "IsCurrent";
    private const string LastUsedSavedFileNameTag = "LastUsedSavedFileName";
    private const string LastUsedLayoutFileNameTag = "LastUsedLayoutFileName";
    private const string IsLastUsedLabelSavedTag = "IsLastUsedLabelSaved";

    #endregion fields

    public PrinterPersistInfos(IEnumerable<PrinterPersistInfo> infos)
    {
      _infos = new List<PrinterPersistInfo>(infos);
    }

    /// <summary>
    /// Builds one snapshot per printer through Common.FP.Map and copies the results into a new
    /// list.
    /// </summary>
    public PrinterPersistInfos(IEnumerable<ICalrorexPrinter> printers)
    {
      _infos = new List<PrinterPersistInfo>
        (
          Common.FP.Map
          (
            printers,
            p => new PrinterPersistInfo(p)
          )
        );
    }

    /// <summary>
    /// Starts with an empty list that ReadXml can then fill; XmlSerializer needs a parameterless
    /// constructor to create IXmlSerializable types.
    /// </summary>
    public PrinterPersistInfos()
    {
      _infos = new List<PrinterPersistInfo>();
    }

    public IEnumerator<PrinterPersistInfo> GetEnumerator()
    {
      return _infos.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }

    #region IXmlSerializable Members

    /// <summary>
    /// Returning null is the usual IXmlSerializable answer when no schema is supplied.
    /// </summary>
    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Consumes the wrapper element itself, because XmlSerializer leaves the reader on it before
    /// calling ReadXml. Entries are appended to the existing list rather than replacing it.
    /// </summary>
    public void ReadXml(System.Xml.XmlReader reader)
    {
      // Must be captured before ReadStartElement: a self-closing wrapper, as an empty collection
      // produces, has no end tag, so the final ReadEndElement would fail on it.
      bool isEmptyWrapper = reader.IsEmptyElement;
      reader.ReadStartElement();
      if (isEmptyWrapper)
        return;

      // Loops while the next element is a Printer; any other element ends the loop and must then
      // be the wrapper's end tag.
      while (reader.IsStartElement(PrinterTag))
      {
        reader.ReadStartElement(PrinterTag);

        // ReadElementString demands each named element in exactly this order, so a missing or
        // reordered field throws.
        string printerName = reader.ReadElementString(PrinterNameTag);
        // Parsed case-insensitively, so the name written by Roll.ToString() reads back in either
        // case.
        Common.RollSelection roll = (Common.RollSelection)Enum.Parse(typeof (Common.RollSelection), reader.ReadElementString(RollTag), true);
        // Boolean.Parse accepts the True and False text that bool.ToString() produces in WriteXml.
        bool useAutoRoll = Boolean.Parse(reader.ReadElementString(UseAutoRollTag));
        string insertedLabelInfoId = reader.ReadElementString(InsertedLabelInfoIdTag);
        bool isCurrent = Boolean.Parse(reader.ReadElementString(IsCurrentTag));

        // Defaults for records that lack the three trailing fields.
        string lastUsedSavedFileName = "";
        string lastUsedLayoutFileName = "";
        bool isLastUsedLabelSaved = false;

        // The trailing fields act as a group: once LastUsedSavedFileName is present, the other two
        // must follow it or reading throws.
        if (reader.IsStartElement(LastUsedSavedFileNameTag))
        {
          lastUsedSavedFileName = reader.ReadElementString(LastUsedSavedFileNameTag);
          lastUsedLayoutFileName = reader.ReadElementString(LastUsedLayoutFileNameTag);
          isLastUsedLabelSaved = Boolean.Parse(reader.ReadElementString(IsLastUsedLabelSavedTag));
        }

        _infos.Add(new PrinterPersistInfo(printerName, roll, useAutoRoll, insertedLabelInfoId, isCurrent,
                                          lastUsedSavedFileName, lastUsedLayoutFileName, isLastUsedLabelSaved));

        // Closes this Printer element; any extra child after IsLastUsedLabelSaved makes this call
        // throw.
        reader.ReadEndElement();
      }

      // Closes the wrapper; a self-closing wrapper has already returned above.
      reader.ReadEndElement();
    }

    /// <summary>
    /// Writes only the Printer elements, since XmlSerializer writes the wrapper's start and end
    /// tags around this call. All eight fields are written every time, so the output always carries
    /// the optional trio that ReadXml checks for.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      foreach (PrinterPersistInfo info in _infos)
      {
        writer.WriteStartElement(PrinterTag);
        writer.WriteElementString(PrinterNameTag, info.PrinterName);
        writer.WriteElementString(RollTag, info.Roll.ToString());
        writer.WriteElementString(UseAutoRollTag, info.UseAutoRoll.ToString());
        writer.WriteElementString(InsertedLabelInfoIdTag, info.InsertedLabelInfoId);
        writer.WriteElementString(IsCurrentTag, info.IsCurrent.ToString());
        writer.WriteElementString(LastUsedSavedFileNameTag, info.LastUsedSavedFileName);
        writer.WriteElementString(LastUsedLayoutFileNameTag, info.LastUsedLayoutFileName);
        writer.WriteElementString(IsLastUsedLabelSavedTag, info.IsLastUsedLabelSaved.ToString());
        writer.WriteEndElement();
      }
    }

    #endregion
  }
}
