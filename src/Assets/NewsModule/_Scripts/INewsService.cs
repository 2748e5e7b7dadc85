/*
 * Fetches global news and hands the resulting NewsData array to the callback.
 */
using System;

namespace Fentaza.News
{
    public interface INewsService
    {
        void FetchGlobalNews(Action<NewsData[]> callback);
    }
}
