// Stands in for the shop's catalogue client library (Amazon.ECS): sends ItemSearch as an HTTP GET
// REST query to the service address from the program's appSettings key "Amazon.ECS.ServiceURL"
// (default http://127.0.0.1:8731/onca/xml) and reads the XML answer.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Text;
using System.Xml;
using Amazon.ECS.Model;

namespace Amazon.ECS.Query
{
    public class AmazonECSQuery : AmazonECS
    {
        const string DefaultServiceURL = "http://127.0.0.1:8731/onca/xml";

        private string awsAccessKeyId;
        private string associateTag;

        public AmazonECSQuery(string awsAccessKeyId, string associateTag)
        {
            this.awsAccessKeyId = awsAccessKeyId;
            this.associateTag = associateTag;
        }

        public ItemSearchResponse ItemSearch(ItemSearchRequest request)
        {
            string serviceURL = ConfigurationManager.AppSettings["Amazon.ECS.ServiceURL"];
            if (string.IsNullOrEmpty(serviceURL))
                serviceURL = DefaultServiceURL;

            StringBuilder query = new StringBuilder(serviceURL);
            query.Append(serviceURL.Contains("?") ? "&" : "?");
            query.Append("Service=AWSECommerceService&Operation=ItemSearch");
            AddParameter(query, "AWSAccessKeyId", awsAccessKeyId);
            AddParameter(query, "AssociateTag", associateTag);
            AddParameter(query, "SearchIndex", request.SearchIndex);
            AddParameter(query, "Artist", request.Artist);
            AddParameter(query, "Title", request.Title);
            if (request.ResponseGroup.Count > 0)
                AddParameter(query, "ResponseGroup", string.Join(",", request.ResponseGroup));

            string answer;
            using (WebClient wc = new WebClient())
            {
                wc.Encoding = Encoding.UTF8;
                answer = wc.DownloadString(query.ToString());
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(answer);
            return ReadResponse(doc.DocumentElement);
        }

        private static void AddParameter(StringBuilder query, string name, string value)
        {
            if (value == null)
                return;
            query.Append('&').Append(name).Append('=').Append(Uri.EscapeDataString(value));
        }

        /// <summary>
        /// Only the Items, Item, DetailPageURL and LargeImage URL elements of the answer are read
        /// and everything else is dropped, whereas the library's ItemSearchResponse carries the
        /// rest of the answer as well.
        /// </summary>
        private static ItemSearchResponse ReadResponse(XmlElement root)
        {
            ItemSearchResponse response = new ItemSearchResponse();
            foreach (XmlElement itemsElement in Children(root, "Items"))
            {
                Items items = new Items();
                foreach (XmlElement itemElement in Children(itemsElement, "Item"))
                {
                    Item item = new Item();
                    foreach (XmlElement page in Children(itemElement, "DetailPageURL"))
                        item.DetailPageURL = page.InnerText;
                    foreach (XmlElement largeImage in Children(itemElement, "LargeImage"))
                    {
                        item.LargeImage = new Image();
                        foreach (XmlElement url in Children(largeImage, "URL"))
                            item.LargeImage.URL = url.InnerText;
                    }
                    items.Item.Add(item);
                }
                response.Items.Add(items);
            }
            return response;
        }

        // Child elements by local name, whatever namespace the answer uses.
        private static List<XmlElement> Children(XmlElement parent, string localName)
        {
            List<XmlElement> found = new List<XmlElement>();
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == localName)
                    found.Add((XmlElement)node);
            }
            return found;
        }
    }
}
