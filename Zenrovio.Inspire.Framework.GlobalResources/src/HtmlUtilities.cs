using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Some static helpers for creating HTML for display in a viewer.
	/// </summary>
	public static class HtmlUtilities
	{
		/// <summary>
		/// Wraps any string in an HTML document tags.
		/// </summary>
		/// <param name="text">the HTML string to wrap</param>
		/// <returns>the HTML wrapped in document tags</returns>
		public static string MakeDocument(string text)
		{
			return TagText(text, "html");
		}

		/// <summary>
		/// Wraps any string in body tags.
		/// </summary>
		/// <param name="text">the HTML string to wrap</param>
		/// <returns>the HTML wrapped in body tags</returns>
		public static string MakeBody(string text)
		{
			return TagText(text, "body");
		}

		/// <summary>
		/// Wraps any string in body tags.
		/// </summary>
		/// <param name="backgroundColor">color of the background</param>
		/// <param name="foregroundColor">color of the foreground</param>
		/// <param name="gfc">gfc color</param>
		/// <param name="gradientDirection">direction of the gradient</param>
		/// <param name="text">the HTML string to wrap</param>
		/// <returns>the HTML wrapped in body tags</returns>
		public static string MakeBody(string backgroundColor, string foregroundColor, string gfc, string gradientDirection, string text)
		{
			return TagText(text, "body", string.Format(CultureInfo.InvariantCulture, "bgcolor=\"{0}\"", backgroundColor),
						   string.Format(CultureInfo.InvariantCulture, "text=\"{0}\"", foregroundColor), string.Format(CultureInfo.InvariantCulture, "gfc=\"{0}\"", gfc),
						   string.Format(CultureInfo.InvariantCulture, "grad=\"{0}\"", gradientDirection));
		}

		/// <summary>
		/// Wraps any string in bold tags.
		/// </summary>
		/// <param name="text">the HTML string to wrap</param>
		/// <returns>the HTML wrapped in bold tags</returns>
		public static string MakeBold(string text)
		{
			return TagText(text, "b");
		}

		/// <summary>
		/// Bold and wrap a string in document tags and body tags.
		/// </summary>
		/// <param name="text">the HTML string to wrap</param>
		/// <returns>the HTML wrapped in bold document and body tags</returns>
		public static string MakeBoldDocumentBody(string text)
		{
			return MakeDocument(MakeBody(MakeBold(text)));
		}

		/// <summary>
		/// Sets the current font characteristics.
		/// There is no closing tag associated.
		/// Once you have made a mant font, the fonts are in effect until the next font element appears.
		/// The size value is as defined in the HTML 3.2 specification. A typical default value is 3.
		/// </summary>
		/// <param name="faceName">the name of the font</param>
		/// <param name="size">a number from 1-7 for the size of the font</param>
		/// <returns>an HTML font element</returns>
		public static string MakeFont(string faceName, string size)
		{
			return TagText(null, "font", string.Format(CultureInfo.InvariantCulture, "face=\"{0}\"", faceName), string.Format(CultureInfo.InvariantCulture, "size=\"{0}\"", size));
		}

		public static string MakeTable(string text)
		{
			return TagText(text, "table");
		}

		public static string MakeRow(string text)
		{
			return TagText(text, "tr");
		}

		public static string MakeRow(string align, string text)
		{
			return TagText(text, "tr", string.Format(CultureInfo.InvariantCulture, "align=\"{0}\"", align));
		}

		/// <summary>
		/// This inserts "&lt;br&gt;" at the last space at or before maxCharsInLine, then recurses
		/// on the rest. For "aaa bbb ccc" with max 5 it breaks after "aaa", then "bbb ccc" breaks
		/// after "bbb", giving "aaa&lt;br&gt;bbb&lt;br&gt;ccc".
		/// </summary>
		private static string ReplaceSpaceWithNewline(string s, int maxCharsInLine)
		{
			if (s.Length <= maxCharsInLine)
				return s;
			int index = maxCharsInLine;
			while (index > 0 && s[index] != ' ')
				index--;
			// With no space in the first maxCharsInLine characters, it breaks at the first space
			// after that point instead, so one long word stays whole on its own line.
			if (index == 0)
			{
				index = maxCharsInLine + 1;
				while (index < s.Length && s[index] != ' ')
					index++;
				// No space follows the long word, so the rest of the string stays unbroken.
				if (index == s.Length)	// if we are still at the end of the string, just return the string
					return s;
			}
			// The space at index is dropped and replaced by the break.
			return s.Substring(0, index) + "<br>" + ReplaceSpaceWithNewline(s.Substring(index + 1), maxCharsInLine);
		}

		public static string MakeTableCell(string text)
		{
			return TagText(text, "td");
		}

		public static string MakeHorizontalLine(string color, string width, string align)
		{
			return TagText(null, "hr",
						   string.Format(CultureInfo.InvariantCulture, "color=\"{0}\"", color), string.Format(CultureInfo.InvariantCulture, "width=\"{0}\"", width), string.Format(CultureInfo.InvariantCulture, "align=\"{0}\"", align));
		}

		/// <summary>
		/// Each item without "{0}" starts a top-level bullet, and items containing "{0}" become
		/// indented sub-bullets under the most recent top-level item. A lineLength of 0 or less
		/// turns wrapping off.
		/// </summary>
		public static string MakeBulletedList(string fontFace, string titleFontSize, string itemFontSize, int lineLength, string title, params string[] allItems)
		{
			IList<IList<string>> items = CreateItems(allItems);
			string itemRows = string.Empty;
			foreach (IList<string> item in items)
			{
				itemRows += MakeRow(MakeTableCell("&bull;") + MakeTableCell(lineLength > 0 ? HtmlUtilities.ReplaceSpaceWithNewline(item[0], lineLength) : item[0]));
				if (item.Count > 1) // has children
				{
					string childrenRows = string.Empty;
					for (int i = 1; i < item.Count; i++)
					{
						childrenRows += MakeRow(MakeTableCell("&nbsp;&nbsp;&nbsp;&nbsp;&bull;") + MakeTableCell(lineLength > 0 ? HtmlUtilities.ReplaceSpaceWithNewline(item[i], lineLength) : item[i]));
					}
					// The children go in a nested table in the second column, so they line up
					// under the parent's text rather than its bullet.
					itemRows += MakeRow(MakeTableCell("&nbsp;") + MakeTableCell(MakeTable(childrenRows)));
				}
			}
			return
				MakeBody("white", "black", "silver", "vert",
						 MakeTable(
							 MakeRow("center",
									 MakeTableCell(
										 MakeFont(fontFace, titleFontSize) + MakeBold(title)
									 )
							 ) +
							 MakeRow(
								 MakeTableCell(
									 MakeHorizontalLine("blue", "95", "center")
								 )
							 ) +
							 MakeRow(
								 MakeTableCell(
									 MakeFont(fontFace, itemFontSize) + MakeTable(itemRows)
								 )
							 )
						 )
				);
		}

		/// <summary>
		/// Parents and children are told apart only by the "{0}" marker. For {"A", "{0} a1", "B"}
		/// the result is [[A, a1], [B]]. A child that comes before any parent is dropped.
		/// </summary>
		public static IList<IList<string>> CreateItems(string[] allItems)
		{
			int parentIndex = 0;
			IList<IList<string>> items = new List<IList<string>>();
			int itemsIndex = 0;
			foreach (string s in allItems)
			{

				//not parent
				if (s.Contains("{0}"))
				{
					if (items.Count > parentIndex && items[parentIndex] != null)
					{
						// The marker and the space around it are removed: " {0} x" becomes "x".
						string item = s.Replace(" {0} ", " ").Replace("{0}", string.Empty).TrimStart(' ');
						items[parentIndex].Add(item);
					}
				}
				else	// is parent
				{
					IList<string> child = new List<string>();
					child.Add(s);
					items.Add(child);
					// itemsIndex counts every input string, children included, while items only
					// grows for parents. So parentIndex is taken from items itself, which keeps it
					// at the parent's position in items.
					parentIndex = items.Count - 1;
				}
				itemsIndex++;
			}
			return items;
		}

		public static string MakeImageDisplay(Image image, string imageDescription, int imageHeight, int imageWidth)
		{
			return MakeBody("white", "black", "silver", "vert", MakeImageTag(image, imageDescription, imageWidth, imageHeight));
		}

		/// <summary>
		/// Wrap an image with an html image tag
		/// </summary>
		private static string MakeImageTag(Image image, string imageDescription, int width, int height)
		{
			// Every call writes the same file, so each generated tag overwrites the image of the
			// one before it.
			string imagePath = AppSettings.LocalApplicationDataDirectory.EndsWith(@"\") ?
				AppSettings.LocalApplicationDataDirectory + "htmlImage.jpg" :
				AppSettings.LocalApplicationDataDirectory + @"\htmlImage.jpg";

			// delete the file if it already exists
			if (File.Exists(imagePath))
			{
				File.Delete(imagePath);
			}

			// With a null image the old file is still deleted, so the tag points at a missing file
			// and relies on the alt text.
			if (image != null)
			{
				image.Save(imagePath, ImageFormat.Jpeg);
			}
			return string.Format(CultureInfo.InvariantCulture, @"<img src=""{0}"" alt=""{1}"" height=""{2}"" width=""{3}""/>", imagePath,
											 imageDescription == null ? "No Image Available" : imageDescription,
											 height, width);

		}

		/// <summary>
		/// Generic method for wrapping a string in element tags with attributes.
		/// </summary>
		/// <param name="text">the string to wrap</param>
		/// <param name="tag">the element name (e.g. "body")</param>
		/// <param name="attributeList">an array of attribute names and values (e.g. "bgcolor=\"black\"")</param>
		/// <returns>the HTML</returns>
		public static string TagText(string text, string tag, params string[] attributeList)
		{
			string attributes = string.Empty;
			if (attributeList != null)
			{
				foreach (string att in attributeList)
				{
					attributes += " " + att;
				}
			}
			// Null or empty text gives a self-closing element, which MakeFont and
			// MakeHorizontalLine rely on to produce "<font .../>" and "<hr .../>".
			return string.IsNullOrEmpty(text) ?
				"<" + tag + attributes + "/>" :
				"<" + tag + attributes + ">" + text + "</" + tag + ">";
		}

	}
}
