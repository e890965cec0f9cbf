/*
 * Attached properties that make a TreeView of FileComponent nodes behave as a folder explorer.
 * Setting SelectedDirectory walks down from the first tree item, expanding nodes and selecting the
 * one whose RootDirectory matches the path. Setting Enabled hooks item expansion, item selection
 * and a weak selected-item-changed listener. When the tree's selected item changes, the shared
 * listener writes that item's RootDirectory back into SelectedDirectory, which runs the walk for
 * the new path. Trailing backslashes are stripped before paths are compared, and failures during
 * the walk are rethrown as ArgumentException.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DYMO.Common;
using DYMO.WPFCommon.Controls;
using DYMO.WPFCommon.WeakEvent;
using DYMO.WPFCommon.WeakEvent.Managers;

namespace DYMO.WPFCommon.AttachedProperties
{
    public class TreeViewFileExplorerProperties : IWeakEventListener
    {
        #region DependencyPropety SelectedDirectory
        public static readonly DependencyProperty SelectedDirectoryProperty = DependencyProperty.RegisterAttached
            ("SelectedDirectory", typeof(string), typeof(TreeViewFileExplorerProperties),
            new PropertyMetadata(new PropertyChangedCallback(SelectedDirectoryChanged)));

        /// <summary>
        /// Non-TreeView targets and null or empty values are ignored. Only paths that exist on disk
        /// are walked, so a missing folder leaves the tree as it is. Any exception from the
        /// existence check or the walk is wrapped with the trimmed path.
        /// </summary>
        private static void SelectedDirectoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tv = d as TreeView;
            if (tv == null)
                return;

            if (!string.IsNullOrEmpty((string)e.NewValue))
            {
                var dirReducedTrailingSlash = DirectoryTrimTrailingSlashes((string)e.NewValue);
                try
                {
                    if (Directory.Exists(dirReducedTrailingSlash))
                        ExpandToNode(tv, dirReducedTrailingSlash);
                }
                catch (Exception ex)
                {
                    var msg = string.Format("SelectedDirectoryChanged Dir={0}", dirReducedTrailingSlash);
                    throw new ArgumentException(msg, ex);
                }
            }
        }
        /// <summary>
        /// Removes every trailing backslash, so "C:\Data\\" becomes "C:\Data" and a drive root
        /// "C:\" becomes "C:". Null or empty input is returned as given.
        /// </summary>
        private static string DirectoryTrimTrailingSlashes(string origDirName)
        {
            if (string.IsNullOrEmpty(origDirName))
                return origDirName;
            
            var dirReducedTrailingSlash = origDirName;
            while (dirReducedTrailingSlash.EndsWith("\\"))
                dirReducedTrailingSlash = dirReducedTrailingSlash.Substring(0, dirReducedTrailingSlash.Length - 1);

            return dirReducedTrailingSlash;
        }
        
        public static string GetSelectedDirectory(TreeView tv)
        {
            return (string)tv.GetValue(SelectedDirectoryProperty);
        }

        public static void SetSelectedDirectory(TreeView tv, string value)
        {
            tv.SetValue(SelectedDirectoryProperty, value);
        }

        /// <summary>
        /// Descends one level per pass of the while loop. Each pass takes the first DirectoryType
        /// child whose path components are a prefix of fullPath and expands it if needed, so its
        /// children exist. It selects that child when it equals fullPath. The loop stops on a
        /// match, after 100 levels, or when a pass finds no matching child.
        /// </summary>
        private static void ExpandToNode(TreeView tv, string fullPath)
        {
            // msg is overwritten at each stage so the wrapped exception reports the last point the
            // walk reached.
            String msg = string.Format("begin ExpandToNode fullPath={0}", fullPath);
            try
            {
                using (new WaitCursor())
                {
                    if (tv.Items.Count != 0)
                    {
                        // The first item must be a FileComponent; any other type throws here, and
                        // the exception is wrapped below.
                        var fcTop = (FileComponent)tv.Items[0];

                        fcTop.IsExpanded = true;
                        int recurseLevel = 0;
                        string lastRootDirectory = "";
                        while (fullPath != DirectoryTrimTrailingSlashes(fcTop.RootDirectory) && recurseLevel < 100)
                        {
                            msg = string.Format("In while loop fullPath={0} fcTop.RootDirectory={1} recurseLevel={2}",
                                                fullPath, fcTop.RootDirectory, recurseLevel);
                            // If no child matched in the previous pass, fcTop is unchanged, and
                            // this break ends the walk instead of looping.
                            if (lastRootDirectory == fcTop.RootDirectory)
                                break;
                            lastRootDirectory = fcTop.RootDirectory;
                            foreach (var fc in fcTop.Children)
                            {
                                msg = string.Format("In file loop fullPath={0} fcTop.RootDirectory={1} fc={3} recurseLevel={2}", 
                                                    fullPath, fcTop.RootDirectory, recurseLevel, fc.FileName);
                                var fcit = fc as DirectoryType;
                                if (fcit != null && (!string.IsNullOrEmpty(fcit.RootDirectory)))
                                {
                                    // Whole components are compared, so a child at "C:\Ab" is not
                                    // taken as the way to "C:\A\B".
                                    if (IsSubDirectory(fcit.RootDirectory, fullPath))
                                    {
                                        fcTop = fc;

                                        if (!fcTop.IsExpanded)
                                        {
                                            fcTop.IsExpanded = true;
                                            // Expand() is called only when the node was collapsed,
                                            // so that the next pass can search its children.
                                            fcit.Expand();
                                        }

                                        // The matching node is selected whether it was expanded
                                        // here or already open.
                                        if (fullPath.Equals(DirectoryTrimTrailingSlashes(fcTop.RootDirectory)))
                                        {
                                            // Also tries to make the node the current item of the
                                            // tree's items view before marking it selected.
                                            tv.Items.MoveCurrentTo(fcTop);
                                            fcTop.IsSelected = true;
                                        }
                                        ++recurseLevel;
                                        // Leaving the foreach restarts the while loop from the
                                        // newly chosen node.
                                        break; // exit the foreach
                                    }
                                }
                            }
                        } // while
                    } // if
                } // using
            }
            catch(Exception ex)
            {
                throw new ArgumentException(msg, ex);
            }
        }

        /// <summary>
        /// This doesn't have to be strictly the parent, it's just a way to weed down the child-search 
        /// by requiring that the path be a subpath
        /// </summary>
        private static bool IsSubDirectory(string fullPathParent, string fullPathChild)
        {
            // Splits on backslashes. String.Equals compares ordinally and case-sensitively, so
            // "c:\a" does not match "C:\A".
            var pathParentSplit = TrimTrailingSlashes(fullPathParent).Split(new[] { '\\' });
            var pathChildSplit = TrimTrailingSlashes(fullPathChild).Split(new[] { '\\' });

            bool ok = true;
            // A parent with more components than the child fails, and equal paths pass. For
            // example, parent "C:\A" with child "C:\A\B" returns true, while parent "C:\A\B" with
            // child "C:\A" returns false.
            for (int idx = 0; idx < pathParentSplit.Count(); idx++)
                if (pathChildSplit.Count() > idx)
                {
                    if (!pathParentSplit[idx].Equals(pathChildSplit[idx]))
                    {
                        ok = false;
                        break;
                    }
                }
                else
                {
                    ok = false;
                    break;
                }
            return ok;
        }
        /// <summary>
        /// Unlike DirectoryTrimTrailingSlashes, there is no null check, so null input throws. Both
        /// callers pass non-empty strings.
        /// </summary>
        private static string TrimTrailingSlashes(string source)
        {
            string result = source;
            while (result.EndsWith("\\"))
                result = result.Substring(0, result.Length - 1);
            return result;
        }
        
        #endregion

        #region Singleton
        /// <summary>
        /// One listener instance, created on first access, is shared by every TreeView that has
        /// Enabled set.
        /// </summary>
        private static TreeViewFileExplorerProperties _instance;
        public static TreeViewFileExplorerProperties Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TreeViewFileExplorerProperties();

                }
                return _instance;
            }
        }
        private TreeViewFileExplorerProperties()
        {
        }
        #endregion // Singleton

        #region IWeakEvent

        /// <summary>
        /// Only events from TVSelectedItemChangedManager are handled; for any other manager it
        /// returns false.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool returnVal = false;
            if (managerType == typeof(TVSelectedItemChangedManager))
            {
                OnItemSelected(sender, e as RoutedEventArgs);
                returnVal = true;
            }
            return returnVal;
        }

        /// <summary>
        /// Finds the TreeView through OriginalSource rather than sender. Items that are not
        /// FileComponent leave SelectedDirectory unchanged.
        /// </summary>
        protected void OnItemSelected(object sender, RoutedEventArgs args)
        {
            TreeView tv = args.OriginalSource as TreeView;
            if (tv != null)
            {
                var fc = tv.SelectedItem as FileComponent;
                if (fc != null)
                {
                    SetSelectedDirectory(tv, fc.RootDirectory);
                }
            }
        }

        #endregion

        #region DependencyProperty Enabled
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(TreeViewFileExplorerProperties),
            new PropertyMetadata(new PropertyChangedCallback(EnabledChanged)));

        private static void EnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tv = d as TreeView;
            if (tv == null)
                return;

            // True subscribes all three handlers and false removes them. Removal works with new
            // delegate instances because delegates to the same static method compare equal.
            if ((bool)e.NewValue == true)
            {
                WeakEventManagerBase<TVSelectedItemChangedManager, TreeView>.AddListener(tv, Instance);
                tv.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnItemExpanded));
                tv.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnTVIItemSelected));
            }
            else
            {
                WeakEventManagerBase<TVSelectedItemChangedManager, TreeView>.RemoveListener(tv, Instance);
                tv.RemoveHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnItemExpanded));
                tv.RemoveHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnTVIItemSelected));            
            }
        }

        /// <summary>
        /// Fills in children lazily: a DirectoryType header is expanded whenever it or its children
        /// are not yet marked expanded. OriginalSource must be a TreeViewItem, or the cast throws.
        /// </summary>
        protected static void OnItemExpanded(object sender, RoutedEventArgs args)
        {
            var fcObj = ((TreeViewItem)args.OriginalSource).Header as DirectoryType;
            if (fcObj != null && (fcObj.IsExpanded == false || fcObj.ChildrenExpanded == false))
            {
                fcObj.Expand();
            }
        }

        /// <summary>
        /// Selected is routed up from any nested item, so whichever item becomes selected is
        /// scrolled into view.
        /// </summary>
        protected static void OnTVIItemSelected(object sender, RoutedEventArgs args)
        {
            TreeViewItem item = args.OriginalSource as TreeViewItem;

            if (item != null)
            {
                item.BringIntoView();
            }
        }
        
        public static bool GetEnabled(TreeView tv)
        {
            return (bool)tv.GetValue(EnabledProperty);
        }

        public static void SetEnabled(TreeView tv, bool value)
        {
            tv.SetValue(EnabledProperty, value);
        }
        #endregion // DependencyPropety Enabled
    }
}
