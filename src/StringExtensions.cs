/// <summary>
/// Wraps a string in rich-text tags for bold, italic, size or color; arguments go into the tags as
/// given, so calls can be chained to nest tags.
/// </summary>
public static class StringExtensions {

	public static string Bold (this string str) {
		return "<b>" + str + "</b>";
	}
	
	public static string Italic (this string str) {
		return "<i>" + str + "</i>";
	}
	
	public static string Size (this string str, int size) {
		return "<size=" + size + ">" + str + "</size>";
	}
	
	public static string Color (this string str, string hexColor) {
		return "<color=" + hexColor + ">" + str + "</color>";
	}
}
