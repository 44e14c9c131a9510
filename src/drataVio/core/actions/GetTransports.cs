/*
 * Fetches the transport log for one ware type through "getTransports". Each entry has a result
 * string, an amount and a timestamp.
 */
using drataVio.models;
using System;
using System.Collections.Generic;

namespace drataVio.core.actions {
    public sealed class GetTransports : AbstractUpdate<GetTransports.Result> {

        public GetTransports(string wareType) : base("getTransports") { 
            AddField("wareType", wareType);
            // Reads the ware type's unread flag from the shared map model while the request is
            // built, and sends it as 1 or 0.
            AddField("hasUnreadTransports", Models.map.transports[wareType].hasUnreadTransports ? 1 : 0); 
        }
		
		public sealed class TransportEntry { 
            public string result; 
            public int amount; 
            public DateTime dt;
        }
        
        public sealed class Result : DefaultResult {
            public List<TransportEntry> transports;
		}
	}
}
