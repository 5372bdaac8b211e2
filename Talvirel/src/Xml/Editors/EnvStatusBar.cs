/*
 * Shows status messages by assigning them to the status bar's Text property.
 */
using System.Windows.Forms;
using Talvirel.Windows.Forms;

namespace Talvirel.Xml.Editors
{
	public class EnvStatusBar: StatusBar, IStatusTextWindow
	{
		public void SetStatusText(string text)
		{
           
                  this.Text = text;
		}
	}
}
