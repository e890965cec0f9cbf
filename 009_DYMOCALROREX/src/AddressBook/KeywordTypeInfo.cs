/*
 * Pairs each keyword category with a localized display name taken from resources, and ToString
 * returns that name so any list showing these objects displays it. keywordTypesCollection fills
 * itself with the three categories in enum order each time one is constructed.
 */
using System;
using System.Collections.ObjectModel;
using DYMO.CALROREX.Properties;

namespace DYMO.CALROREX.AddressBook
{
  public enum KeywordType
  {
    CompanyIdentifiers,
    Salutation,
    Honoraries
  }

  public class KeywordTypeInfo
  {
    public KeywordTypeInfo(KeywordType type, String keywordTypeName)
    {
      _keywordTypeName = keywordTypeName;
      _type = type;
    }

    public override string ToString()
    {
      return _keywordTypeName;
    }

    String _keywordTypeName;
    KeywordType _type;

    public KeywordType KeywordType
    {
      get
      {
        return _type;
      }
    }
  }

  public class keywordTypesCollection : ObservableCollection<KeywordTypeInfo>
  {
    public keywordTypesCollection()
    {
      this.Add(new KeywordTypeInfo(KeywordType.CompanyIdentifiers, Resources.AddressBookNameKeywordsCompanies));
      this.Add(new KeywordTypeInfo(KeywordType.Salutation, Resources.AddressBookNameKeywordsSalutation));
      this.Add(new KeywordTypeInfo(KeywordType.Honoraries, Resources.AddressBookNameKeywordsHonoraries));
    }
  }
}
