using System;
using System.Xml;

namespace DYMO.CALROREX
{
    /// <summary>
    /// One item of an RSS 2.0 channel; a missing element reads as null.
    /// </summary>
    public class RssItem
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public string Author { get; set; }
        public string Comments { get; set; }
        public string Pubdate { get; set; }
        public string Guid { get; set; }
    }

    /// <summary>
    /// An RSS 2.0 channel with its items in file order. ErrorMessage is set, and the rest left
    /// empty, when the feed could not be read.
    /// </summary>
    public class RssFeed
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Link { get; set; }
        public string Language { get; set; }
        public string Copyright { get; set; }
        public string Webmaster { get; set; }
        public string PubDate { get; set; }
        public string LastBuildDate { get; set; }
        public string Category { get; set; }
        public string Generator { get; set; }
        public string Ttl { get; set; }
        public string Rating { get; set; }
        public string Skiphours { get; set; }
        public string Skipdays { get; set; }
        public string ManagingEditor { get; set; }
        public RssItems Items { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Reads an RSS 2.0 feed from a URL or file path.
    /// </summary>
    public static class RssReader
    {
        public static RssFeed GetFeed(string url)
        {
            var feed = new RssFeed { Items = new RssItems() };
            try
            {
                var doc = new XmlDocument();
                doc.Load(url);
                XmlNode channel = doc.SelectSingleNode("/rss/channel");
                if (channel == null)
                    throw new XmlException("no RSS channel");
                feed.Title = Text(channel, "title");
                feed.Description = Text(channel, "description");
                feed.Link = Text(channel, "link");
                feed.Language = Text(channel, "language");
                feed.Copyright = Text(channel, "copyright");
                feed.Webmaster = Text(channel, "webMaster");
                feed.PubDate = Text(channel, "pubDate");
                feed.LastBuildDate = Text(channel, "lastBuildDate");
                feed.Category = Text(channel, "category");
                feed.Generator = Text(channel, "generator");
                feed.Ttl = Text(channel, "ttl");
                feed.Rating = Text(channel, "rating");
                feed.Skiphours = Text(channel, "skipHours");
                feed.Skipdays = Text(channel, "skipDays");
                feed.ManagingEditor = Text(channel, "managingEditor");
                foreach (XmlNode item in channel.SelectNodes("item"))
                {
                    feed.Items.Add(new RssItem
                    {
                        Title = Text(item, "title"),
                        Description = Text(item, "description"),
                        Link = Text(item, "link"),
                        Author = Text(item, "author"),
                        Comments = Text(item, "comments"),
                        Pubdate = Text(item, "pubDate"),
                        Guid = Text(item, "guid"),
                    });
                }
            }
            catch (Exception e)
            {
                feed = new RssFeed { Items = new RssItems(), ErrorMessage = e.Message };
            }
            return feed;
        }

        private static string Text(XmlNode parent, string name)
        {
            XmlNode node = parent[name];
            return node != null ? node.InnerText : null;
        }
    }
}
