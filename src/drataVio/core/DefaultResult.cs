/*
 * Concrete Result that adds no fields, for requests needing only the shared ones.
 */
namespace drataVio.core {
	public class DefaultResult : Result {
		
	}
}
