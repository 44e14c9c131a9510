/*
 * Shape of a server reply: optional model sections, a list of server events and the request's own
 * result of type T.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using drataVio.models;
using drataVio.core.serverEvent;

namespace drataVio.core {
	
	public class Response<T> where T : Result {
	
		public User user;
		public Town town;
		public Map map;
		public Group group;
		public Wares wares;
		public All all;
		public Localization i18n;
		public Constants con;
		public List<IServerEvent> events;
		
		public T result;
		
	}
	
}
