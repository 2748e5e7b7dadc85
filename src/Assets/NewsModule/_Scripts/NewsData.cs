// A news item fetched by the news service.
namespace Fentaza.News
{
    [System.Serializable]
    public class NewsData
    {
    }
}
