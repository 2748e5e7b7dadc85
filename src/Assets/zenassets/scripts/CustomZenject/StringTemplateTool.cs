/*
 * Formats a template with String.Format. When no arguments are given, it strips every
 * brace-delimited placeholder instead, since Format would reject them.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class StringTemplateTool
{
	public string FormatWord(string templateString, params object[] args)
	{
		if (args.Length <= 0) 
		{
			return ReplaceFormatIndexWithEmptyString(templateString);
		}

		return String.Format (templateString, args);
	}

	private string ReplaceFormatIndexWithEmptyString(string templateString)
	{
		// Lazy match, so "{0} and {1}" gives two matches rather than one spanning both. "Hi {0}!"
		// becomes "Hi !".
		var expression = "{(.*?)}";
		var replaceString = templateString;

		MatchCollection indexedItems = Regex.Matches(templateString, expression);
		foreach (Match indexedItem in indexedItems) 
		{
			replaceString = replaceString.Replace (indexedItem.Value, string.Empty);
		}

		return replaceString;
	}
}
