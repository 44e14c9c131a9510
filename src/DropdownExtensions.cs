using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Simple helper class to add options to a dropdown.
/// </summary>
public static class DropdownExtensions 
{
	/// <summary>
	/// These edit the options list directly and return the same dropdown so calls can be chained.
	/// </summary>
	public static Dropdown ClearOptions(this Dropdown dd)
	{
		dd.options.Clear();
		return dd;
	}

	public static Dropdown AddOptions(this Dropdown dd, List<string> options)
	{
		foreach (string option in options)
		{
			dd.options.Add(new Dropdown.OptionData(option));
		}
		return dd;
	}
}
