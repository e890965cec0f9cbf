/*
 * Answers whether a Windows Installer patch or a Windows update package is present on this
 * machine. Patch checks call MsiGetPatchInfo in Msi.dll directly. Update checks look for a
 * matching package key under Component Based Servicing in the 64-bit registry view, which they
 * read through RegistryHelper.GetSubKeyNames. Update answers are kept in a static dictionary keyed
 * by the exact string passed in. Each distinct value therefore reaches the registry once per
 * process, and later calls return the stored result even if the machine has changed since.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DYMO.Common
{
    public static class MsInstaller
    {
        private enum MSIINSTALLCONTEXT : uint
        {
            MSIINSTALLCONTEXT_FIRSTVISIBLE = 0,
            MSIINSTALLCONTEXT_NONE = 0,
            MSIINSTALLCONTEXT_USERMANAGED = 1,
            MSIINSTALLCONTEXT_USERUNMANAGED = 2,
            MSIINSTALLCONTEXT_MACHINE = 4,
            MSIINSTALLCONTEXT_ALL = 7,
            MSIINSTALLCONTEXT_ALLUSERMANAGED = 8
        };

        /// <summary>
        /// Maps each queried string to its first computed answer; the default comparer is
        /// case-sensitive, so "kb1" and "KB1" are looked up and stored separately.
        /// </summary>
        private static Dictionary<string, bool> _cache = new Dictionary<string, bool>();

        private const string INSTALLPROPERTY_INSTALLEDPRODUCTNAME = "InstalledProductName";
        private const string INSTALLPROPERTY_VERSIONSTRING = "VersionString";
        private const string INSTALLPROPERTY_HELPLINK = "HelpLink";
        private const string INSTALLPROPERTY_HELPTELEPHONE = "HelpTelephone";
        private const string INSTALLPROPERTY_INSTALLLOCATION = "InstallLocation";
        private const string INSTALLPROPERTY_INSTALLSOURCE = "InstallSource";
        private const string INSTALLPROPERTY_INSTALLDATE = "InstallDate";
        private const string INSTALLPROPERTY_PUBLISHER = "Publisher";
        private const string INSTALLPROPERTY_LOCALPACKAGE = "LocalPackage";
        private const string INSTALLPROPERTY_URLINFOABOUT = "URLInfoAbout";
        private const string INSTALLPROPERTY_URLUPDATEINFO = "URLUpdateInfo";
        private const string INSTALLPROPERTY_VERSIONMINOR = "VersionMinor";
        private const string INSTALLPROPERTY_VERSIONMAJOR = "VersionMajor";
        private const string INSTALLPROPERTY_PRODUCTID = "ProductID";
        private const string INSTALLPROPERTY_REGCOMPANY = "RegCompany";
        private const string INSTALLPROPERTY_REGOWNER = "RegOwner";
        private const string INSTALLPROPERTY_INSTALLEDLANGUAGE = "InstalledLanguage";
        private const string INSTALLPROPERTY_UNINSTALLABLE = "Uninstallable";
        private const string INSTALLPROPERTY_PRODUCTSTATE = "State";
        private const string INSTALLPROPERTY_PATCHSTATE = "State";
        private const string INSTALLPROPERTY_PATCHTYPE = "PatchType";
        private const string INSTALLPROPERTY_LUAENABLED = "LUAEnabled";
        private const string INSTALLPROPERTY_DISPLAYNAME = "DisplayName";
        private const string INSTALLPROPERTY_MOREINFOURL = "MoreInfoURL";
        private const string INSTALLPROPERTY_LASTUSEDSOURCE = "LastUsedSource";
        private const string INSTALLPROPERTY_LASTUSEDTYPE = "LastUsedType";
        private const string INSTALLPROPERTY_MEDIAPACKAGEPATH = "MediaPackagePath";
        private const string INSTALLPROPERTY_DISKPROMPT = "DiskPrompt";

        [DllImport("Msi.dll", CharSet = CharSet.Unicode, SetLastError = false)]
        private static extern uint MsiGetProductInfoEx(
            [In] string productCode,
            IntPtr userSid,
            MSIINSTALLCONTEXT context,
            [In] string szProperty,
            IntPtr value,
            IntPtr valueLength);

        [DllImport("Msi.dll", CharSet = CharSet.Unicode, SetLastError = false)]
        private static extern uint MsiGetPatchInfo(
            [In] string szPatch,
            [In] string szAttribute,
            IntPtr lpValueBuf,
            IntPtr pcchValueBuf);

        public static bool IsPatchInstalled(string updateGuid)
        {
            // Both buffer arguments are zero, so no value is copied back and only the return code
            // matters; any nonzero code counts as not installed.
            uint retVal = MsiGetPatchInfo(updateGuid, INSTALLPROPERTY_LOCALPACKAGE, IntPtr.Zero, IntPtr.Zero);

            return retVal == 0;
        }

        public static bool IsKbInstalled (string kb)
        {
            // A null kb makes ContainsKey throw ArgumentNullException before any registry access
            // happens.
            if (!_cache.ContainsKey (kb))
            {
                // Negative answers are cached as well, so an update installed after the first call
                // keeps being reported as missing.
                _cache[kb] = IsKbInstalledInternal (kb);
            }
            return _cache[kb];
        }

        private static bool IsKbInstalledInternal(string kb)
        {
            // Passing true requests the 64-bit view; if the key cannot be opened the sequence is
            // empty and the method returns false.
            var keys = RegistryHelper.GetSubKeyNames(RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Component Based Servicing\Packages", true);

            foreach (var key in keys)
            {
                // This is a prefix match: for kb "KB100" a key named "Package_for_KB100~x"
                // matches, but so does "Package_for_KB1000", because nothing after the kb text is
                // checked.
                if (key.StartsWith(string.Format("Package_for_{0}", kb)))
                {
                    return true;                    
                }
            }
            
            return false;
        }
    }
}
