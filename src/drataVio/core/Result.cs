/*
 * Fields every request result shares: status, message, server timing and a blocked flag.
 */
using Newtonsoft.Json;

namespace drataVio.core {
	
	public abstract class Result {
		
		public string status;
		public string msg;
		public double serverIn;
		public double serverOut;
		public bool isBlocked;

	}
	
}
