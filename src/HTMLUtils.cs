using log4net;
using System;
using System.Reflection;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using Ganss.Xss;

namespace FeedExpress
{
	/// <summary>
	/// Static helpers that strip markup from feed text and pull page styling for the channel view.
	/// </summary>
	public class HTMLUtils
	{
		static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod().DeclaringType);
		public HTMLUtils()
		{
		}

		public static string removeHTMLTags(string source)
		{
			//replace all characters between "<" and ">"
			Regex r =new Regex("<[^>]*>");
			// The tag regex doesn't know about quoting, so a ">" inside an attribute value ends
			// the match early.
			string removedTags = r.Replace(source, "");
			//and now replace the \r\n with a space
			r = new Regex("\\r\\n");
			return r.Replace(removedTags, " ");
		}

		public static string htmlDecode(string input)
		{
			// Runs after tag removal, so an encoded tag like &lt;b&gt; comes out as literal text
			// instead of being stripped.
			return System.Web.HttpUtility.HtmlDecode(input);
		}

		public static string deHTMLify(string input)
		{
			//replace all &nbsp and the like
			return htmlDecode(removeHTMLTags(input));
		}

		/// <summary>
		/// Drops scripts, event attributes and other active content from an HTML document written
		/// from a feed, its style blocks included, and keeps what only displays.
		/// </summary>
		public static string removeActiveContent(string html)
		{
			HtmlSanitizer sanitizer = new HtmlSanitizer();
			sanitizer.AllowedTags.Add("style");
			return sanitizer.SanitizeDocument(html);
		}

		/// <summary>
		/// Returns a complete &lt;style&gt; block or "", and never throws. Any network or parse
		/// failure is logged and gives "".
		/// </summary>
		public static string readChannelHTMLCSS(string channelHTMLLink)
		{
			try 
			{
				WebRequest req = XmlUtils.createWebRequest(new Uri(channelHTMLLink));
				WebResponse res = req.GetResponse();
				StreamReader r = new StreamReader(res.GetResponseStream());
				string content = r.ReadToEnd();
				res.Close();
				if(log.IsDebugEnabled)
					log.Debug ("Got HTML content for " + channelHTMLLink);

				// Searches the lower-cased copy but cuts from the original, so offsets line up and
				// the CSS keeps its case.
				string lowerCase = content.ToLower();

				int startPos = lowerCase.IndexOf("<style type=\"text/css\">");
				if(startPos == -1)
					startPos = lowerCase.IndexOf("<style type='text/css'>");
				if(startPos != -1)
				{
					// This is the first </style> after the text/css block's start, so only that
					// block is kept.
					int endPos = lowerCase.IndexOf("</style>", startPos);
					if(endPos != -1)
					{
						if(log.IsDebugEnabled)
							log.Debug ("Found valid <style> section for " + channelHTMLLink);
						// With startPos 10 and endPos 50, this takes 48 characters so the closing
						// tag is included.
						return content.Substring(startPos, endPos-startPos + "</style>".Length);
					}
					else
					{
						if(log.IsDebugEnabled)
							log.Debug ("Didn't find a valid <style> section for " + channelHTMLLink);
						// An open style tag with no closing tag gives up without trying a
						// stylesheet link.
						return "";
					}
				}

				// Only this exact attribute order and quoting is recognised. rel='stylesheet' or
				// href placed first isn't found.
				startPos = lowerCase.IndexOf("<link rel=\"stylesheet\"");
				if(startPos != -1)
				{
					int endPos = lowerCase.IndexOf(">", startPos);
					if(endPos != -1)
					{
						if(log.IsDebugEnabled)
							log.Debug ("Found <link rel=\"stylesheet\" for " + channelHTMLLink);
						string linkTag = content.Substring(startPos, endPos - startPos+1);
						string linkContentLowerCase = linkTag.ToLower();
				
						startPos = linkContentLowerCase.IndexOf("href=\"");
						if(startPos != -1)
						{
							startPos += "href=\"".Length;
							endPos = linkTag.IndexOf("\"", startPos);
							if(endPos != -1)
							{
								string cssLink = linkTag.Substring(startPos, endPos - startPos);
								//a bit backwards, but check to see if the string contains http://
								if(cssLink.ToLower().IndexOf("http://") == -1)
								{
									// doesn't contain, resolve it against the address of the root html
									cssLink = new Uri(new Uri(channelHTMLLink), cssLink).ToString();
								}
								if(log.IsDebugEnabled)
									log.Debug ("Found stylesheet href " + cssLink + " for " + channelHTMLLink);

								req = XmlUtils.createWebRequest(new Uri(cssLink));
								res = req.GetResponse();
								r = new StreamReader(res.GetResponseStream());
								// The fetched stylesheet is wrapped so callers always get the same
								// <style> form.
								string style = "<style type=\"text/css\">" + r.ReadToEnd() + "</style>";
								res.Close();
								return style; 
							}
						}
					}
				}
				if(log.IsDebugEnabled)
					log.Debug ("Didn't find a valid <link rel=\"stylesheet\"....> section for " + channelHTMLLink);
                return "";
			} 
			catch(Exception ex)
			{
				HTMLUtils.log.Error ("Failed to read channel HTML CSS", ex);
				return "";
			}
		}
	}
}
