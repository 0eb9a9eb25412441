// Stands in for the shop's catalogue client library (Amazon.ECS): the request and response model
// of ItemSearch, reduced to the fields the program reads and sends.
using System.Collections.Generic;

namespace Amazon.ECS.Model
{
    public class ItemSearchRequest
    {
        public string SearchIndex { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        public List<string> ResponseGroup { get; set; } = new List<string>();

        public ItemSearchRequest WithArtist(string artist)
        {
            Artist = artist;
            return this;
        }

        public ItemSearchRequest WithTitle(string title)
        {
            Title = title;
            return this;
        }
    }

    public class ItemSearchResponse
    {
        public List<Items> Items { get; set; } = new List<Items>();
    }

    public class Items
    {
        public List<Item> Item { get; set; } = new List<Item>();
    }

    public class Item
    {
        public string DetailPageURL { get; set; }
        public Image LargeImage { get; set; }

        public bool IsSetDetailPageURL()
        {
            return DetailPageURL != null;
        }

        public bool IsSetLargeImage()
        {
            return LargeImage != null;
        }
    }

    public class Image
    {
        public string URL { get; set; }

        public bool IsSetURL()
        {
            return URL != null;
        }
    }
}
