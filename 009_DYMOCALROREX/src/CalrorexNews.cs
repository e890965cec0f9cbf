/*
 * Fetches an RSS feed and reports its newest item as a CalrorexNewsInfo holding a date, title and
 * link. Check returns null instead of throwing in three cases: the automatic web connection
 * setting is on, the feed has no items, or reading or parsing fails. The skip and the failure
 * cases are logged as trace warnings. Items are sorted newest first by their pubDate text, and the
 * first item after sorting becomes the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;


namespace DYMO.CALROREX
{


/// <summary>
/// Immutable holder for one news entry; the constructor fixes the values and the getters only
/// expose them.
/// </summary>
public class CalrorexNewsInfo
{
    public CalrorexNewsInfo( DateTime publicationDate, string newsTitle, string newsUrl )
    {
        _publicationDate = publicationDate;
        _newsTitle = newsTitle;
        _newsUrl = newsUrl;
    }

    public DateTime PublicationDate
    {
        get { return _publicationDate; }
    }

    public string NewsTitle
    {
        get { return _newsTitle; }
    }

    public string NewsUrl
    {
        get { return _newsUrl; }
    }


    private readonly DateTime _publicationDate;
    private readonly string _newsTitle;
    private readonly string _newsUrl;
}



public class CalrorexNews
{
    public CalrorexNewsInfo Check( string feedUrl )
    {
        // Checked before any network access, so no feed request is made while the setting is on.
        if ( Settings.Default.DisableAutomaticWebConnections )
        {
            Trace.TraceWarning( "CalrorexNews.Check(): check is skipped because of Settings.DisableAutomaticWebConnections" );
            return null;
        }

        try
        {
            RssFeed rssFeed = RssReader.GetFeed( feedUrl );
            // A reader-reported error is turned into an exception so the shared catch below logs
            // it and returns null.
            if ( !string.IsNullOrEmpty( rssFeed.ErrorMessage ) )
                throw new Exception( rssFeed.ErrorMessage );

            if ( rssFeed.Items == null || rssFeed.Items.Count == 0 )
                return null;

            // sort in descending order by Pubdate
            List<RssItem> items = new List<RssItem>( rssFeed.Items.Cast<RssItem>() );
            // Descending comparer: comparing date2 to date1 puts later dates first. A missing or
            // unparsable pubDate counts as the same fixed fallback date, so such items sort behind
            // every item dated after it. The format expects month and day without leading zeros, a
            // four-digit year, and a 12-hour time with seconds and an AM/PM designator.
            items.Sort( ( RssItem it1, RssItem it2 ) =>
                            {
                                string p1 = it1.Pubdate ?? "1/1/2000";
                                string p2 = it2.Pubdate ?? "1/1/2000";

                                DateTime date1 = new DateTime( 2000, 1, 1 );
                                DateTime date2 = new DateTime( 2000, 1, 1 );

                                try
                                {
                                    date1 = DateTime.ParseExact( p1, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture );
                                }
                                catch
                                {
                                    Trace.TraceWarning( "unable to parse RSS feed pubDate '{0}'", p1 );
                                }

                                try
                                {
                                    date2 = DateTime.ParseExact( p2, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture );
                                }
                                catch
                                {
                                    Trace.TraceWarning( "unable to parse RSS feed pubDate '{0}'", p2 );
                                }

                                return date2.CompareTo( date1 );
                            } );

            RssItem rssItem = items[ 0 ];
            DateTime publicationDate;
            // If even the top item's date can't be parsed, the current local time is reported
            // instead.
            if ( !DateTime.TryParseExact( rssItem.Pubdate, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out publicationDate ) )
                publicationDate = DateTime.Now;
            CalrorexNewsInfo newsInfo = new CalrorexNewsInfo( publicationDate, rssItem.Title, rssItem.Link );
            return newsInfo;
        }
        catch ( Exception ex )
        {
            Trace.TraceWarning( "CalrorexNews.Check: {0}", ExceptionUtils.GetExceptionTraceInfo( ex ) );
            return null;
        }
    }
}

}
