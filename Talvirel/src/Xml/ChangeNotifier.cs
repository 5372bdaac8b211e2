using System.ComponentModel;

namespace Talvirel.Xml
{
	/// <summary>
	/// Raises PropertyChanged with the name of each property set, and relays the changes of the parts
	/// it holds with the part as sender.
	/// </summary>
	public abstract class ChangeNotifier
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			Relay(this, new PropertyChangedEventArgs(propertyName));
		}

		internal void Relay(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(sender, e);
		}
	}
}
