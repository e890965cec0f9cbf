/*
 * Imports name keywords from a legacy Dymolbl.INI file into the shared NameKeywordsSettings
 * dictionary and saves them. Parsing goes into a fresh dictionary first, and the shared lists are
 * replaced and persisted only when the file was found and read without an exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace DYMO.CALROREX.AddressBook
{
    public static class NameKeywordsLoader
    {
        public static void LoadCALROREX7NameKeywords()
        {
            NameKeywordsDictionary dict = new NameKeywordsDictionary();

            //Dymolbl.INI - CALROREX 7
            bool bLoaded = LoadCALROREX7NameKeywords(dict);

            // Each Update call replaces the shared list outright rather than merging with it, and
            // sorts it, before Save writes the XML file.
            if (bLoaded)
            {
                NameKeywordsSettings.Default.NameKeywords.UpdateCompanyIdentifiers(dict.CompanyIdentifiers);
                NameKeywordsSettings.Default.NameKeywords.UpdateHonoraries(dict.Honoraries);
                NameKeywordsSettings.Default.NameKeywords.UpdateSalutation(dict.Salutation);

                NameKeywordsSettings.Default.NameKeywords.Save();
            }
        }


        // CALROREX 7: Dymolbl.INI in the DYMO Label folder
        private static bool LoadCALROREX7NameKeywords(NameKeywordsDictionary dict)
        {
            // The INI file is looked for only in the folder the helper resolves for this name; if
            // it is absent, nothing changes.
            string folder = AddressPanelHelper.GetCALROREXFolder("DYMO Label");    
            string filename = Path.Combine(folder, "Dymolbl.INI");

            if (!File.Exists(filename))
                return false;

            return ConvertDymolblIniSettings(filename, dict);
        }

        /// <summary>
        /// Returns true whenever the whole file is read without an exception, even if no recognized
        /// key appears, in which case the shared lists are replaced with empty ones.
        /// </summary>
        private static bool ConvertDymolblIniSettings(string filename, NameKeywordsDictionary dict)
        {
            StreamReader streamReader = null;
            try
            {
                // Encoding.Default reads the file in the system's default code page.
                streamReader = new StreamReader(filename, System.Text.Encoding.Default);

                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    if (String.IsNullOrEmpty(line)) continue;

                    // Example: "Prefixed Salutations=Mr|Mrs" splits into the key "Prefixed
                    // Salutations" and the value "Mr|Mrs"; a line with an empty value, or with a
                    // second '=', does not give exactly two parts and is skipped.
                    string[] arrTokens = line.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);

                    if (arrTokens.Length != 2) continue;

                    // Keys are trimmed and matched case-sensitively, and the three numbered
                    // company keys all add to the same list.
                    switch (arrTokens[0].Trim())
                    {
                        case "Company Identifiers 1":
                        case "Company Identifiers 2":
                        case "Company Identifiers 3":
                            AddNameIdentifierToDictionary(dict.CompanyIdentifiers, arrTokens[1]);
                            break;
                        case "Prefixed Salutations":
                            AddNameIdentifierToDictionary(dict.Salutation, arrTokens[1]);
                            break;
                        case "Postfixed Honoraries":
                        AddNameIdentifierToDictionary(dict.Honoraries, arrTokens[1]);
                            break;

                        default:
                            break;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError("Could not convert CALROREX 7 Name keywords: {0}", ex.Message);

                return false;
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                    streamReader.Dispose();
                }
            }
        }

        /// <summary>
        /// Example: " mr | Dr||mrs " splits into " mr ", " Dr" and "mrs ", which become "MR", "DR"
        /// and "MRS"; because items are upper-cased before the Contains check, a value already
        /// present in any casing is not added twice.
        /// </summary>
        private static void AddNameIdentifierToDictionary(System.Collections.Generic.List<string> list, string values)
        {     
            if (String.IsNullOrEmpty(values)) return;
            
            string []tokens = values.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in tokens)
            {
                string item = s.Trim().ToUpper();
                if (!String.IsNullOrEmpty(item) && !list.Contains(item))
                {
                    list.Add(item);
                }
            }
        }
    }
}
