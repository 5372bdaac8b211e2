/*
 * Shows an RSS channel in a docked WebBrowser. Populate casts the channel to IPersistentManager,
 * transforms it with an XSLT loaded from the assembly's resources, writes the result to an HTML
 * file and navigates there. On any failure it opens the feed validator for the favorite's XmlUrl
 * instead and rethrows.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

using Talvirel.Windows.Forms;
namespace Talvirel.Xml.Editors
{
	public class InternetExplorerRss : System.Windows.Forms.UserControl, IRssFeedDataAdaptorRssView
	{
		private System.Windows.Forms.WebBrowser _axWebBrowserHtml;

		public InternetExplorerRss()
		{
            _axWebBrowserHtml = new WebBrowser();

            this.Controls.Add(_axWebBrowserHtml);
            _axWebBrowserHtml.Dock         = DockStyle.Fill;
            _axWebBrowserHtml.Visible = true;


		}

		

		#region IRssFeedDataAdaptorRssView Members
		public void Populate(OpmlOutlineFavorite favorite, IRssChannel channel)
		{
			

			try
			{
				// The relative name resolves against the current working directory, so the HTML
				// file is written wherever that directory points.
				string fileName = Path.GetFullPath("rssfeed.html");

				using(Stream stream = this.GetType().Assembly.GetManifestResourceStream(@"Talvirel.Xml.Editors.gotdotnet.xslt"))
				{
					((IPersistentManager)channel).Transform(new XmlTextReader(stream),fileName);
				}

                NavigateHtml(fileName);
			}
			catch(Exception ex)
			{
                NavigateHtml("http://feedvalidator.org/check?url=" + favorite.XmlUrl); 

				throw ex;
			}
		}
        #endregion

        private void NavigateHtml(string url)
        {
            _axWebBrowserHtml.Navigate(url);
        }
	}


}
