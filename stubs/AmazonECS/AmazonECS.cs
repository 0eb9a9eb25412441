// Stands in for the shop's catalogue client library (Amazon.ECS): the service interface.
using Amazon.ECS.Model;

namespace Amazon.ECS
{
    /// <summary>
    /// The catalogue service: searches items by the fields of a request.
    /// </summary>
    public interface AmazonECS
    {
        ItemSearchResponse ItemSearch(ItemSearchRequest request);
    }
}
