/*
 * Exposes one process-wide NameKeywordsDictionary through the static Default instance, whose
 * constructor loads the keywords when the class is first initialized.
 */
namespace DYMO.CALROREX.AddressBook
{
  public class NameKeywordsSettings
  {
    private NameKeywordsSettings() 
    {
      _keywordsDict = new NameKeywordsDictionary();
      _keywordsDict.Load();
    }

    NameKeywordsDictionary _keywordsDict;

    public NameKeywordsDictionary NameKeywords
    {
      get { return _keywordsDict; }
      set { _keywordsDict = value; }
    }

    public static NameKeywordsSettings Default = new NameKeywordsSettings();
  }
}
