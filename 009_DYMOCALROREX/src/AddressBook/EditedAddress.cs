/*
 * Keeps an editable local copy of an address book entry's text (AddressData) and file-as label
 * (AddressFileAs). It tracks whether either one changed and whether the label matches one of the
 * entry's name permutations. An instance is built either around an existing entry, copying its
 * Value and Header, or for a new address with no entry. Setters raise IsModified only on a real
 * change, and ClearModifiedFlag reloads the copy from the entry. The permutation list comes from
 * the entry when there is one, and otherwise is computed from the current text.
 */
using System;
using System.Collections.Generic;
using DYMO.CALROREX.AddressBook;
using DYMO.CALROREX.Desktop;

namespace DYMO.CALROREX.AddressBook
{
    public class EditedAddress
    {
        /// <summary>
        /// Null when a new address is being edited; each member that reads from it checks for null
        /// first.
        /// </summary>
        private AddressBookEntry _editedEntry;

        // this is local copy of edited address
        private string _addressData = String.Empty;
        private string _addressFileAs = String.Empty;
        private bool _modified;
        private bool _newEntry;

        /// <summary>
        /// Passed negated to the AddressBookEntry constructor when permutations are computed from
        /// raw text with no entry.
        /// </summary>
        private bool _addressIsData;

        /// <summary>
        /// Starts as true with index 0 and keeps those values when no entry is supplied, until
        /// AddressFileAs is changed.
        /// </summary>
        private bool _defaultPermutation = true;
        private int _currentPermutationIndex;

        /// <summary>
        /// Constructor to be used when address (Windows Contact or AddressBook) entry is edited.
        /// </summary>
        /// <param name="editedEntry"></param>
        public EditedAddress(AddressBookEntry editedEntry, bool addressIsData)
        {
            _editedEntry = editedEntry;
            if (_editedEntry != null)
            {
                _addressData = _editedEntry.Value;
                _addressFileAs = _editedEntry.Header;
                _defaultPermutation = CheckDefaultPermutation(_editedEntry.NamePermutations, _addressFileAs, out _currentPermutationIndex);
            }

            _modified = false;
            _newEntry = false;

            _addressIsData = addressIsData;
        }

        /// <summary>
        /// The constructor that should be used when new address entry is edited or created.
        /// </summary>
        /// <param name="addressIsData"></param>
        public EditedAddress(bool addressIsData)
        {
            _editedEntry = null;

            _modified = false;
            _newEntry = true;

            _addressIsData = addressIsData;
        }

        public string AddressData
        {
            get { return _addressData; }
            set
            {
                // String equality is ordinal, so a change of case alone marks the copy modified,
                // while assigning identical text leaves IsModified as it was.
                if (_addressData != value)
                {
                    _addressData = value;
                    _modified = true;
                }
            }
        }

        public string AddressDataFirstLine
        {
            get { return AddressEntryBuilder.GetFirstLineOfAddress(_addressData); }
        }

        public string AddressFileAs
        {
            get { return _addressFileAs; }
            set
            {
                if (_addressFileAs != value)
                {
                    _addressFileAs = value;
                    _modified = true;

                    // With no entry there are no permutations to match against, so any new label
                    // counts as non-default with index -1.
                    if (_editedEntry != null)
                    {
                        _defaultPermutation = CheckDefaultPermutation(_editedEntry.NamePermutations, _addressFileAs, out _currentPermutationIndex);
                    }
                    else
                    {
                        _defaultPermutation = false;
                        _currentPermutationIndex = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Clears IsModified flag while updates edited address
        /// with changed values.
        /// </summary>
        public void ClearModifiedFlag()
        {
            // Reverts the local copy to the entry's current Value and Header, or to empty text for
            // a new address, so edits not yet written into the entry are discarded; the
            // permutation flag and index are left as they were.
            if (_editedEntry != null)
            {
                _addressData = _editedEntry.Value;
                _addressFileAs = _editedEntry.Header;
            }
            else
            {
                _addressData = String.Empty;
                _addressFileAs = String.Empty;
            }
            _modified = false;
        }

        public bool IsModified
        {
            get { return _modified; }
        }

        public bool IsNewAddress
        {
            get 
            {
                // True only for an instance made by the bool-only constructor; the entry
                // constructor gives false even when passed null.
                if (_editedEntry != null || _newEntry == false)
                    return false;
                else
                    return true;
            }
        }

        public AddressBookEntry AddressEntry
        {
            get { return _editedEntry; }
        }

        public List<string> GetNamePermutationList()
        {
            if (_editedEntry != null)
            {
                return _editedEntry.NamePermutations; 
            }

            // With no entry the permutations are derived from the current local text, so the
            // result reflects unsaved edits.
            return GetNamePermutationList(_addressData, _addressIsData);
        }

        public static List<string> GetNamePermutationList(string address, bool isData)
        { 
            AddressBookEntry entry = new AddressBookEntry(address, !isData);
            return entry.NamePermutations; 
        }


        public bool IsDefaultPermutation
        {
            get { return _defaultPermutation; }
            // Setting this overrides the computed flag without changing PermutationIndex.
            set { _defaultPermutation = value; }
        }

        public int PermutationIndex
        {
            get { return _currentPermutationIndex; }
        }

        /// <summary>
        /// Linear search for the first exact match. With permutations ["Smith, John", "John Smith"]
        /// and current "John Smith", index goes 0 then 1 and the method returns true with index 1;
        /// a null or empty current value, or no match, gives false and -1.
        /// </summary>
        private bool CheckDefaultPermutation(List<string> allPermutations, string current, out int index)
        {
            index = 0;
            if (!String.IsNullOrEmpty(current))
            {
                foreach (string item in allPermutations)
                {
                    if (item == current)
                        return true;

                    index++;
                }
            }

            index = -1;
            return false;
        }
    }
}
