/*
 * Lists message threads through "getThreads", passing readAs unchanged and reading the threads
 * list from the reply.
 */
using System.Collections.Generic;
using drataVio.models.messaging;
using drataVio.models;

namespace drataVio.core.actions {
    public sealed class GetThreads : AbstractUpdate<GetThreads.Result> {
		public GetThreads(string readAs) :
			base("getThreads") {
            AddField("readAs", readAs);
		}

		public class Result : DefaultResult {
			public List<Thread> threads;
		}
	}
}
