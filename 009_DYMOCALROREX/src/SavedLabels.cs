/*
 * Keeps a most-recently-used list of saved label files, persists it as XML and reports every
 * change through INotifyCollectionChanged. Each entry is a SavedLabelInfo identified by its file
 * name, and its Label is loaded from disk only when first read. Load and
 * RemoveBrokenAndUnsupported raise one Reset event. Add raises an Add at index 0, preceded by a
 * Remove when the list pushed an entry out. Remove raises an event only when something was
 * actually removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using DYMO.Common;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;

namespace DYMO.CALROREX
{

#region class SavedLabelInfo

public class SavedLabelInfo
{
    public string FileName 
    { 
        get { return _fileName; }
        internal set { _fileName = value; }
    }

    public Label Label
    {
        get 
        {
            // Lazy load: a failed load is logged and leaves _label null, so the next read tries
            // the file again.
            if ( _label == null && !string.IsNullOrEmpty( _fileName ) )
            {
                try
                {
                    _label = Label.Load( _fileName );
                }
                catch ( Exception ex )
                {
                    Trace.TraceWarning( string.Format( "Unable to load saved label from file '{0}': {1}",
                                                       _fileName,
                                                       ExceptionUtils.GetExceptionTraceInfo( ex ) ) );
                }
            }
            
            return _label; 
        }
    }

    public SavedLabelInfo( Label label, string fileName )
    {
        _label = label;
        _fileName = fileName;
    }

    /// <summary>
    /// Only the exact SavedLabelInfo type matches; a subclass is not equal even with the same file
    /// name.
    /// </summary>
    public override bool Equals( object obj )
    {
        if ( ReferenceEquals( null, obj ) )
        {
            return false;
        }
        if ( ReferenceEquals( this, obj ) )
        {
            return true;
        }
        if ( obj.GetType() != typeof( SavedLabelInfo ) )
        {
            return false;
        }

        return Equals( (SavedLabelInfo)obj );
    }

    public bool Equals( SavedLabelInfo obj )
    {
        if ( ReferenceEquals( null, obj ) )
        {
            return false;
        }
        if ( ReferenceEquals( this, obj ) )
        {
            return true;
        }

        // Equality rests on the file name alone, compared case-sensitively, and GetHashCode hashes
        // the same field so the two stay consistent.
        return Equals( obj._fileName, _fileName );
    }

    public override int GetHashCode()
    {
        return _fileName == null ? 0 : _fileName.GetHashCode();
    }
    
    Label _label;
    string _fileName;
}

#endregion


#region class SavedLabels


public class SavedLabels : IEnumerable<SavedLabelInfo>, INotifyCollectionChanged
{
    private static class Tags
    {
        internal const string SavedLabelInfos = "SavedLabelInfos";
        internal const string Info = "Info";
        internal const string FileName = "FileName";
    }


    public SavedLabels()
    {
        _mruList = new MruList<SavedLabelInfo>( Consts.SavedLabelsMaxCount );
    }

    
    IEnumerator<SavedLabelInfo> IEnumerable<SavedLabelInfo>.GetEnumerator()
    {
        return ( (IEnumerable<SavedLabelInfo>)_mruList ).GetEnumerator();
    }

    /// <summary>
    /// The non-generic enumerator delegates to the explicit generic one, so both walk _mruList the
    /// same way.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return ( (IEnumerable<SavedLabelInfo>)this ).GetEnumerator();
    }


    #region events

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    private void NotifyCollectionChanged()
    {
        if ( CollectionChanged != null )
        {
            // Reset tells listeners to re-read the whole list rather than apply a single change.
            CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
        }
    }

    #endregion


    #region public methods

    public void Load( string fileName )
    {
        Trace.TraceInformation( "SavedLabels.Load({0})", fileName );

        XmlDocument doc = new XmlDocument();
        Tools.LoadXmlFromFile( doc, fileName );

        List<SavedLabelInfo> infos = new List<SavedLabelInfo>();
        // Expects a SavedLabelInfos root with Info children, each holding a FileName element,
        // which is the layout Save writes.
        foreach ( XmlElement node in doc.SelectNodes( String.Format( "/{0}/{1}", Tags.SavedLabelInfos, Tags.Info ) ) )
        {
            var xFileName = node[ Tags.FileName ].InnerText;

            // An entry whose file no longer exists is dropped here, so a load never brings back
            // missing files.
            if ( !File.Exists( xFileName ) )
            {
                Trace.TraceWarning( "SavedLabels.Load: file '{0}' does not exist, skipped", xFileName );
                continue;
            }

            // The label itself is not read yet; passing null leaves loading to the first access of
            // Label.
            infos.Add( new SavedLabelInfo( null, xFileName ) );
        }

        // Reversing makes the first entry of the file the last one added. Existing entries are not
        // cleared, so loaded entries are added on top of them.
        infos.Reverse();
        foreach ( SavedLabelInfo info in infos )
        {
            _mruList.Add( info );
        }

        NotifyCollectionChanged();
    }

    public void Save( string fileName )
    {
        XmlDocument doc = new XmlDocument();

        XmlElement savedInfosNode = doc.CreateElement( Tags.SavedLabelInfos );
        doc.AppendChild( savedInfosNode );

        NumberFormatInfo ni = new NumberFormatInfo();
        XmlComposer composer = new XmlComposer( "", savedInfosNode, ni );

        foreach ( SavedLabelInfo info in _mruList )
        {
            // Entries without a file name are not written, so they don't survive a save and load.
            if ( !string.IsNullOrEmpty( info.FileName ) )
            {
                // save each SavedLabelInfo
                XmlComposer infoNode = new XmlComposer( composer.Add( Tags.Info ), composer );
                infoNode.Add( Tags.FileName, info.FileName );
            }
        }
        Tools.SaveXmlDocument( doc, fileName, Encoding.UTF8 );
    }

    public void Add( SavedLabelInfo info )
    {
        var added = _mruList.Add( info );
        // The first and third parts of the Add result are passed on as the entry pushed out and
        // its index; a null first part means nothing was pushed out.
        NotifyCollectionChangedOnAdd( info, added.First, added.Third );
    }

    public void Add( Label labelTemplate, string fileName )
    {
        SavedLabelInfo info = new SavedLabelInfo( labelTemplate, fileName );
        var added = _mruList.Add( info );
        SavedLabelInfo removed = added.First;
        NotifyCollectionChangedOnAdd( info, removed, added.Third );
    }

    public void Remove( SavedLabelInfo info )
    {
        var removed = _mruList.Remove( info );
        // No event is raised when the entry was not in the list; the second part of the result is
        // the index it was removed from.
        if ( removed.First )
        {
            NotifyCollectionChangedOnRemove( info, removed.Second );
        }
    }

    public void RemoveBrokenAndUnsupported( Printers printers )
    {
        List<SavedLabelInfo> removeList = new List<SavedLabelInfo>();
        foreach ( SavedLabelInfo info in _mruList )
        {
            // Reading Label loads each file that is not loaded yet, so this can touch disk for
            // every entry.
            Label label = info.Label;
            if ( label == null )
            {
                // An entry whose label can't be loaded counts as broken and is removed like an
                // unsupported one.
                removeList.Add( info );
                continue;
            }

            if ( !printers.IsLabelTypeSupported( label.Info ) )
            {
                removeList.Add( info );
                continue;
            }
        }

        if ( removeList.Count == 0 )
            return;

        // Removal happens after the loop so the list is not changed while it is being enumerated,
        // and a single Reset covers all removals.
        foreach ( var info in removeList )
        {
            _mruList.Remove( info );
        }

        NotifyCollectionChanged();
    }

    #endregion public methods



    #region helper methods

    private void NotifyCollectionChangedOnAdd( SavedLabelInfo info, SavedLabelInfo removedInfo, int removedIndex )
    {
        if ( CollectionChanged == null )
            return;

        if ( removedInfo != null )
        {
            // When the list pushed an entry out, listeners get its Remove at its old index before
            // the new entry's Add at index 0.
            CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Remove, removedInfo, removedIndex ) );
            CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add, info, 0 ) );
        }
        else
        {
            CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Add, info, 0 ) );
        }
    }

    private void NotifyCollectionChangedOnRemove( SavedLabelInfo info, int index )
    {
        if ( CollectionChanged == null )
            return;

        CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Remove, info, index ) );
    }
    #endregion helper methods


    #region Private Fields

    private readonly MruList<SavedLabelInfo> _mruList;


    #endregion Private Fields
}

#endregion class SavedLabels

}
