/*
 * Reads the Amazon search results stored on an album. The first item with a detail page link gives
 * the buying URL, and the first large image that carries a URL gives the cover address.
 */
using Amazon.ECS.Model;
using Bririvel.Core;

namespace Bririvel.AWS
{
    class ItemSearchResponseHelper
    {
        public static string getBuyingUrl(Album album)
        {

            foreach (Item item in album.itemList)
            {
                if (item.IsSetDetailPageURL())
                    return item.DetailPageURL;
            }
            return string.Empty;
        }

        internal static string getImageUrl(Album album)
        {
            foreach (Item item in album.itemList)
            {
                if (item.IsSetLargeImage())
                {
                    Image image = item.LargeImage;
                    if (image.IsSetURL())
                        return image.URL;
                }
            }
            // When nothing matches, this returns null, while getBuyingUrl returns an empty string;
            // DownloadImageFromAlbum tests for null.
            return null;

        }
    }
}
