/*
 * Calls "getNews" without fields and reads one news item, with its title, message and timestamp,
 * from the reply.
 */
using System;
using drataVio.tutorial;

namespace drataVio.core.actions {
    public class GetNews : AbstractUpdate<GetNews.Result> {
        public GetNews() : 
            base("getNews") {
        }

        public sealed class News {

            public string title;
            public string message;
            public DateTime dt;
        }

        public sealed class Result : DefaultResult {

            public News news;
        }
    }
}
