/*
 * Builds HTML from an RSS feed by plain text substitution into templates the caller supplies.
 * Feed-level placeholders in the main template are replaced first. Then each item, up to the
 * MaxItems limit, is rendered as its prefix template followed by its suffix template, and the
 * joined text replaces %Items%.
 */
namespace DYMO.CALROREX
{


public class RssHtmlMaker
{

    /// <summary>
    /// Zero means all items. GetHtmlContents writes the clamped count back here, so the clamped
    /// value stays in effect for later calls.
    /// </summary>
    private int maxItems;
    public int MaxItems
    {
        get { return maxItems; }
        set { maxItems = value; }
    }
   

    public  string GetHtmlContents(RssFeed Feed,string Template,string ItemPrefix,string ItemSuffix)
    {
        string Result=Template;

        // String.Replace is case-sensitive, so placeholders must match exactly; a null property
        // value removes its placeholder.
        Result=Result.Replace("%Title%",Feed.Title);
        Result=Result.Replace("%Description%",Feed.Description);
        Result=Result.Replace("%Link%",Feed.Link);
        Result=Result.Replace("%Language%",Feed.Language);
        Result=Result.Replace("%Copyright%",Feed.Copyright);
        Result=Result.Replace("%Webmaster%",Feed.Webmaster);
        Result=Result.Replace("%PubDate%",Feed.PubDate);
        Result=Result.Replace("%LastBuildDate%",Feed.LastBuildDate);
        Result=Result.Replace("%Category%",Feed.Category);
        Result=Result.Replace("%Generator%",Feed.Generator);
        Result=Result.Replace("%Ttl%",Feed.Ttl);
        Result=Result.Replace("%Rating%",Feed.Rating);
        Result=Result.Replace("%Skiphours%",Feed.Skiphours);
        Result=Result.Replace("%Skipdays%",Feed.Skipdays);
        Result=Result.Replace("%ManagingEditor%",Feed.ManagingEditor);

        string NewItems="";
        string NewItem="";

        // Example: with MaxItems 5 and a feed of 3 items, the limit becomes 3; a negative value is
        // left as is and renders no items.
        if((maxItems==0) || (maxItems>Feed.Items.Count))
            maxItems=Feed.Items.Count;

        for(int counter=0;counter<maxItems;counter++)
        {
            NewItem=ItemPrefix;
            NewItem=NewItem.Replace("%Title%",Feed.Items[counter].Title);
            NewItem=NewItem.Replace("%Description%",Feed.Items[counter].Description);
            NewItem=NewItem.Replace("%Link%",Feed.Items[counter].Link);
            NewItem=NewItem.Replace("%Author%",Feed.Items[counter].Author);
            NewItem=NewItem.Replace("%Comments%",Feed.Items[counter].Comments);
            // Items use %Pubdate% with a lower-case d, unlike the feed-level %PubDate%.
            NewItem=NewItem.Replace("%Pubdate%",Feed.Items[counter].Pubdate);
            NewItem=NewItem.Replace("%Guid%",Feed.Items[counter].Guid);
            NewItems+=NewItem;
    

            NewItem=ItemSuffix;
            NewItem=NewItem.Replace("%Title%",Feed.Items[counter].Title);
            NewItem=NewItem.Replace("%Description%",Feed.Items[counter].Description);
            NewItem=NewItem.Replace("%Link%",Feed.Items[counter].Link);
            NewItem=NewItem.Replace("%Author%",Feed.Items[counter].Author);
            NewItem=NewItem.Replace("%Comments%",Feed.Items[counter].Comments);
            NewItem=NewItem.Replace("%Pubdate%",Feed.Items[counter].Pubdate);
            NewItem=NewItem.Replace("%Guid%",Feed.Items[counter].Guid);
            NewItems+=NewItem;  


        }
        // Each item adds its substituted prefix and then its substituted suffix, giving prefix1
        // suffix1 prefix2 suffix2 and so on.
        Result=Result.Replace("%Items%",NewItems);

        return(Result);
    }


 
}

}
