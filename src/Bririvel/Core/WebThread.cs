/*
 * Runs Amazon lookups on a background thread so callers never wait on the network. Callers queue
 * events under the queue's lock, and the loop takes at most one event per second. An item search
 * fills the album's item list, and an image download saves the cover and drops the album's CD
 * case. The album's tried flags let each request be queued only once. A cover is queued only when
 * a search has already put an image URL into the item list.
 */
using System;
using System.IO;
using System.Threading;
using Amazon.ECS;
using Amazon.ECS.Model;
using Amazon.ECS.Query;
using System.Net;
using Bririvel;
using Bririvel.AWS;
using System.Drawing.Imaging;

using Bririvel._3D;
using System.Collections.Generic;

namespace Bririvel.Core
{
    public class WebThread
    {
        #region Attributs
        /// <summary>
        /// Action codes read by the switch in ThreadLoop.
        /// </summary>
        const int ActionItemSearch = 0;
        const int ActionImageDownload = 1;

        AmazonECS service;
        public Thread myThread = null;
        Queue<Event> lesEvents = null;

        String accessKeyId = "YOUR_ACCESS_KEY_ID";
        String associateTag = "YOUR_ASSOCIATE_TAG";

        /// <summary>
        /// ThreadLoop checks this once per pass, so after ThreadStop the loop ends within about one
        /// sleep.
        /// </summary>
        public bool goon = true;
        #endregion

        #region Methodes
        #region Constructeurs
        public WebThread()
        {
            lesEvents = new Queue<Event>(10);
            service = new AmazonECSQuery(accessKeyId, associateTag);
            // The thread starts in the constructor, so events can be processed as soon as the
            // object exists.
            myThread = new Thread(new ThreadStart(ThreadLoop));
            myThread.Start();
        }
        #endregion
        public void ThreadStop()
        {
            goon = false;
        }
        public void ThreadLoop()
        {
            while (goon)
            {
                Event lEvent = null;
                // The UI thread queues while this one takes, so both go through the queue's lock.
                lock (lesEvents)
                    if (lesEvents.Count > 0)
                        lEvent = lesEvents.Dequeue();
                if (lEvent != null)
                {
                    switch (lEvent.action)
                    {
                        case ActionItemSearch:
                            tItemSearch(lEvent);
                            break;
                        case ActionImageDownload:
                            tImageDownload(lEvent);
                            break;

                    }
                }

                // The sleep runs even after an event, so a queue of n events takes at least n
                // seconds to drain.
                Thread.Sleep(1000);
            }
        }
        private void tImageDownload(Event lEvent)
        {
            using (WebClient wc = new WebClient())
            try
            {
                // The cover is saved under the album's guid in the data folder, replacing any
                // earlier file with that name.
                String imgPath = Global.GetDataPath() + lEvent.album.guid + ".jpg";
                byte[] download = wc.DownloadData(lEvent.arg1);
                Console.WriteLine("JE TELECHARGE" + lEvent.arg1);

                System.Drawing.Image img;
                using (MemoryStream stream = new MemoryStream(download, 0, download.Length))
                {
                    stream.Write(download, 0, download.Length);
                    // The stream must be rewound before Image.FromStream reads it.
                    stream.Position = 0;
                    img = System.Drawing.Image.FromStream(stream, true);
                    ImageHelper.ImageToFile(img, ImageFormat.Jpeg, imgPath);

                }
            }
            catch (Exception e)
            {
                // A cover that can't be had leaves the album as it is; the thread goes on.
                Console.WriteLine(e.Message);
                // Returning here skips the CD case disposal, so a failed download leaves the
                // current case in place.
                return;
            }
            if (Global.g_themeManager != null)
            {
                Global.g_themeManager.DisposeCDCaseFromAlbum(lEvent.album);
            }
        }

        public void tItemSearch(Event e)
        {
            try
            {
                // getItemSearchResponse returns the item list of the first result group only, or
                // null when the response has no groups.
                e.album.itemList = getItemSearchResponse(e);
            }
            catch
            {
                // After a failed search, the list is empty but not null, so getImageUrl finds
                // nothing.
                e.album.itemList = new List<Item>(0);
            }
        }

            private List<Item> getItemSearchResponse(Event e)
            {
                    ItemSearchRequest request = new ItemSearchRequest();

                    request.SearchIndex = "Music";

                    request.WithArtist(e.album.artist);
                    request.WithTitle(e.album.name);
                    request.ResponseGroup.Add("Images");
                    request.ResponseGroup.Add("ItemAttributes");

                    ItemSearchResponse response = service.ItemSearch(request);

                    List<Items> itemsGroups = response.Items;

                    foreach (Items items in itemsGroups)
                        // Get the list of items
                    {
                        return items.Item;
                    }
                return null;
            }
        
        public void getAlbumItemSearchResponse(Album album)
        {
            // This flag is set before any other check, so a second call for the same album always
            // returns at once.
            if (album.downloadHasBeenTried)
                return;

            album.downloadHasBeenTried = true;
            if (album.itemList != null)
                return;

            // An empty list is set before the event is queued, so the item list is not null while
            // the search is pending.
            album.itemList = new List<Item>(0);
            Console.WriteLine("** getAlbumItemSearchResponse **" + album.name);
            Event lEvent = new Event();
            lEvent.action = ActionItemSearch;
            lEvent.album = album;

            lock (lesEvents)
                lesEvents.Enqueue(lEvent);
        }

        internal void DownloadImageFromAlbum(Album album, CDTexture cdTexture)
        {

            // The flag is set even when no URL is found, so a cover for this album is requested at
            // most once.
            if (album.downloadCoverHasBeenTried)
            {
                return;
            }
            album.downloadCoverHasBeenTried = true;


            Console.WriteLine("** DownloadImageFromAlbum **" + album.name);
            album.downloadCoverHasBeenTried = true;

            string image_url = ItemSearchResponseHelper.getImageUrl(album);
            if (image_url != null)
            {
                Event lEvent = new Event();
                lEvent.action = ActionImageDownload;
                lEvent.album = album;
                lEvent.arg1 = image_url;
                lEvent.oArg1 = cdTexture;

                lock (lesEvents)
                    lesEvents.Enqueue(lEvent);
            }
        }

        #endregion
    }
    /// <summary>
    /// One queued request: action selects the handler, album is the target, and arg1 holds the
    /// image URL for downloads.
    /// </summary>
    public class Event
    {
        public int action;
        public Album album;
        public String arg1;
        public Objet oArg1;
    }
}
