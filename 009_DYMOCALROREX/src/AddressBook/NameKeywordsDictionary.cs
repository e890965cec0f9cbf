/*
 * Holds three keyword lists (company identifiers, salutations, honoraries) and keeps each one
 * sorted whenever it is replaced. The lists persist as an XML file in the address book folder,
 * with the current culture in the file name. Load reads that file if it exists and otherwise falls
 * back to RestoreDefault, which reads a culture-specific embedded resource. Both paths go through
 * LoadContent, which replaces a list only when its group element is present. Save writes an
 * Identifiers root with one element per group and one string element per keyword.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Security.Cryptography;
using DYMO.CALROREX.Properties;
using Microsoft.Win32;


namespace DYMO.CALROREX.AddressBook
{
  public class NameKeywordsDictionary
  {
    /// <summary>
    /// The readonly list instances are the ones the properties return, so a caller holding a
    /// reference sees later updates, because the Update methods clear and refill the same instance.
    /// </summary>
    readonly List<string> _companyIdentifiers = new List<string>();

    readonly List<string> _salutation = new List<string>();

    readonly List<string> _honoraries = new List<string>();

    public List<string> CompanyIdentifiers
    {
      get { return _companyIdentifiers; }
    }

    /// <summary>
    /// Sorts the caller's list in place with the default string comparer, so the caller also sees
    /// the new order, then replaces the stored contents with it.
    /// </summary>
    public void UpdateCompanyIdentifiers(List<string> list)
    {
      list.Sort();
      _companyIdentifiers.Clear();
      foreach (string item in list) _companyIdentifiers.Add(item);
    }

    public List<string> Salutation
    {
      get { return _salutation; }
    }

    public void UpdateSalutation(List<string> list)
    {
      list.Sort();
      _salutation.Clear();
      foreach (string item in list) _salutation.Add(item);
    }

    public List<string> Honoraries
    {
      get { return _honoraries; }
    }

    public void UpdateHonoraries(List<string> list)
    {
      list.Sort();
      _honoraries.Clear();
      foreach (string item in list) _honoraries.Add(item);
    }

    /// <summary>
    /// Example: with culture "fr", Path.Combine yields &lt;folder&gt;\NameIdentifiers.XML and
    /// ChangeExtension swaps ".XML" for ".fr.XML", giving &lt;folder&gt;\NameIdentifiers.fr.XML; an
    /// empty culture setting falls back to "en".
    /// </summary>
    string NameKeywordsFilename
    {
      get
      {
        string AddressBookFolder = AddressPanelHelper.GetDefaultAddressBookFolder();
        string path = System.IO.Path.Combine(AddressBookFolder, "NameIdentifiers.XML");
        string suffix = Settings.Default.CurrentCulture;
        if (String.IsNullOrEmpty(suffix))
        {
          suffix = "en";
        }
        return System.IO.Path.ChangeExtension(path, String.Format(".{0}.XML", suffix));
      }
    }


    /// <summary>
    /// Loads keywords from file. If file can't be loaded, 
    /// restore default settings.
    /// </summary>
    public void Load()
    {
      // If Name Keyword file does not exist, restore defaults from resources
      string filename = NameKeywordsFilename;
      // A missing file is the only case that falls back to resources; a file that exists but fails
      // to parse is not replaced by the defaults.
      if (!String.IsNullOrEmpty(filename) && File.Exists(filename))
      {
        Load(filename);
        return;
      }

      RestoreDefault();
    }

    /// <summary>
    /// Open and parse failures are traced and swallowed, so the lists keep whatever they held
    /// before the call.
    /// </summary>
    private void Load(string filename)
    {
      XmlReaderSettings settings = new XmlReaderSettings();
      settings.ConformanceLevel = ConformanceLevel.Fragment;
      settings.IgnoreComments = true;

      XmlReader xmlReader = null;

      try
      {
        xmlReader = XmlReader.Create(filename, settings);
      }
      catch (Exception ex)
      {
        Trace.TraceError("Fail to open Name Identifiers file\r\nFile:{0}\r\nMessage:{1}", filename, ex.Message);
      }
      
      if (xmlReader != null)
      {
        try
        {
          XmlDocument xmlDoc = new XmlDocument();
          xmlDoc.Load(xmlReader);
          LoadContent(xmlDoc);
        }
        catch (Exception ex)
        {
          Trace.TraceError("Fail to Load Name Identifiers\r\nFile:{0}\r\nMessage:{1}", filename, ex.Message);
        }
        finally
        {
          // Closing in finally releases the file even when parsing throws.
          xmlReader.Close();
        }
      }
    }

    /// <summary>
    /// Exceptions propagate from here to the caller, and RestoreDefault catches them; a null
    /// XmlResolver keeps the document from resolving external references such as DTDs.
    /// </summary>
    private void Load(Stream stream)
    {
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.XmlResolver = null;
      xmlDoc.Load(stream);
      LoadContent(xmlDoc);
    }

    //Load from resources.
    public void RestoreDefault()
    {
      // For "en" the base resource NameIdentifiers.XML is used. For "de", ChangeExtension adds the
      // missing dot and gives .../Resources/NameIdentifiers.de.xml. An empty culture leaves the
      // suffix empty, so the base resource is used.
      string suffix = String.Empty;
      if (Settings.Default.CurrentCulture != "en")
      {
        suffix = Settings.Default.CurrentCulture;
      }

      string name = String.Format("/{0};component/Resources/{1}", Assembly.GetExecutingAssembly().GetName().Name,  "NameIdentifiers.XML");
      if (! String.IsNullOrEmpty(suffix))
        name = Path.ChangeExtension(name, String.Format("{0}.xml", suffix));
      
      try
      {
        // Any failure to find or parse the resource is traced and swallowed, leaving the lists
        // unchanged.
        System.Windows.Resources.StreamResourceInfo streamRes = Application.GetResourceStream(new Uri(name, UriKind.Relative));
        Load(streamRes.Stream);
      }
      catch 
      {
        Trace.TraceError("Fail to restore default NameIdentifiers from resources. Path={0}", name);
      }
    }

    public void Save()
    {
      string filename = NameKeywordsFilename;
      if (!String.IsNullOrEmpty(filename))
      {
        Save(filename);
      }
    }

    /// <summary>
    /// The dictionary keys become the group element names and must match the names LoadContent
    /// checks, or a saved group will not be read back.
    /// </summary>
    public void Save(string filename)
    {
      Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
      dict.Add("Companies", this.CompanyIdentifiers);
      dict.Add("Salutation", this.Salutation);
      dict.Add("Honoraries", this.Honoraries);
      SaveDictIntoFile(filename, dict);
    }

    private void SaveDictIntoFile(String filename, Dictionary<string, List<string>> dict)
    {
      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Indent = true;
      settings.NewLineOnAttributes = true;

      XmlWriter writer = null;
      // FileMode.Create truncates an existing file, so a failure after this point can leave it
      // empty or partial.
      using (FileStream fs = new FileStream(filename, FileMode.Create))
      {
        try
        {
          writer = XmlWriter.Create(fs, settings);
        }
        catch (Exception ex)
        {
          Trace.WriteLine(string.Format("Unable to create Name Identifiers file\r\nFile:{0}, exception={1}", filename, ex.Message));
        }

        try
        {
          XmlDocument xmlDoc = new XmlDocument();
          XmlElement identifiersNodeElement = xmlDoc.CreateElement("Identifiers");
          xmlDoc.AppendChild(identifiersNodeElement);

          SaveContent(xmlDoc, dict);

          xmlDoc.Save(writer);
        }
        catch (Exception ex)
        {
          Trace.WriteLine(string.Format("Unable to save Name Identifiers\r\nFile:{0}\r\nException:{1}", filename, ex.Message));
        }
        finally
        {
          writer.Close();
          writer.Dispose();
        }
      }
    }

    private void SaveContent(XmlDocument doc, Dictionary<string, List<string>> dict)
    {
      foreach (var kp in dict)
      {
        // Group elements are created with no namespace and named after the dictionary keys.
        XmlNode groupNode = doc.CreateNode(XmlNodeType.Element, kp.Key, string.Empty);
        SaveGroup(doc, groupNode, kp.Value);
        doc.DocumentElement.AppendChild(groupNode);
      }
    }

    private void SaveGroup(XmlDocument doc, XmlNode node, List<string> group)
    {
      foreach (var item in group)
      {
        XmlElement element = doc.CreateElement("string");
        element.InnerText = item;
        node.AppendChild(element);
      }
    }

    /// <summary>
    /// Unknown elements are ignored, a group absent from the document leaves its list unchanged,
    /// and a group present with no children clears it.
    /// </summary>
    private void LoadContent(XmlDocument xmlDoc)
    {
      XmlElement groupNameNode = xmlDoc.DocumentElement;
      foreach (XmlNode node in groupNameNode.ChildNodes)
      {
        if (node.Name == "Companies")
        {
          List<string> list = LoadGroup(node);
          UpdateCompanyIdentifiers(list);
        }
        else if (node.Name == "Salutation")
        {
          List<string> list = LoadGroup(node);
          UpdateSalutation(list);
        }
        else if (node.Name == "Honoraries")
        {
          List<string> list = LoadGroup(node);
          UpdateHonoraries(list);
        }
      }
    }

    /// <summary>
    /// Takes the text of every child node whatever its name, so children other than string elements
    /// are read as keywords too.
    /// </summary>
    private List<string> LoadGroup(XmlNode xmlNode)
    {
      List<string> list = new List<string>();
      foreach (XmlNode node in xmlNode.ChildNodes)
      {
        list.Add(node.InnerText);
      }

      return list;
    }  
  }
}
