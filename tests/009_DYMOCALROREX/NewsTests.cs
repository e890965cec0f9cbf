using System.IO;
using DYMO.CALROREX;
using Xunit;

namespace Tests._009
{
    public class NewsTests
    {
        // The news feed is read (RSS 2.0) and turned into the news page; an unreadable feed reports an error.
        // (CalrorexNews.Check needs the program's Settings, which load WPF.)
        [Fact]
        public void FeedIsReadIntoTheNewsPage()
        {
            string feed = Path.Combine(Path.GetTempPath(), "t009feed.xml");
            File.WriteAllText(feed, "<rss version=\"2.0\"><channel><title>News</title>" +
                "<item><title>Old</title><link>http://127.0.0.1/old</link><pubDate>1/2/2020 9:00:00 AM</pubDate></item>" +
                "<item><title>New</title><link>http://127.0.0.1/new</link></item>" +
                "</channel></rss>");

            string html = new RssHtmlMaker().GetHtmlContents(RssReader.GetFeed(feed), "<h1>%Title%</h1><ul>%Items%</ul>", "<li>%Title% %Pubdate%", "</li>");
            Assert.Equal("<h1>News</h1><ul><li>Old 1/2/2020 9:00:00 AM</li><li>New </li></ul>", html);

            File.WriteAllText(feed, "<rss><channel>");
            Assert.NotNull(RssReader.GetFeed(feed).ErrorMessage);
        }
    }
}
