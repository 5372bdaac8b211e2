/*
 * Keeps a list of ChangeNotifier items tied to an owner. CollectionBase's hooks attach the owner's
 * Relay to each inserted item's PropertyChanged and detach it on removal. Every add, remove,
 * replace or clear is reported through the owner's Relay as an "Items" change, with the owner as
 * sender.
 */
using System.Collections;
using System.ComponentModel;

namespace Talvirel.Xml
{
	/// <summary>
	/// A typed list whose owner raises an "Items" change after each change of the list, and relays
	/// the changes of the items it holds.
	/// </summary>
	public class ChangeNotifierCollection<T> : CollectionBase where T : ChangeNotifier
	{
		private ChangeNotifier _owner;

		internal ChangeNotifierCollection(ChangeNotifier owner)
		{
			_owner = owner;
		}

		public T this[int index]
		{
			get { return (T)List[index]; }
			set { List[index] = value; }
		}

		public int Add(T item)
		{
			return List.Add(item);
		}

		public void Remove(T item)
		{
			List.Remove(item);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((T)value).PropertyChanged += new PropertyChangedEventHandler(_owner.Relay);
			OnItemsChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((T)value).PropertyChanged -= new PropertyChangedEventHandler(_owner.Relay);
			OnItemsChanged();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((T)oldValue).PropertyChanged -= new PropertyChangedEventHandler(_owner.Relay);
			// A replace detaches the old item, then reuses the insert hook to attach the new one
			// and report Items, so one replace raises one Items change.
			OnInsertComplete(index, newValue);
		}

		protected override void OnClear()
		{
			// Handlers are removed here while InnerList still holds the items; OnClearComplete
			// then reports a single Items change.
			foreach (T item in InnerList)
				item.PropertyChanged -= new PropertyChangedEventHandler(_owner.Relay);
		}

		protected override void OnClearComplete()
		{
			OnItemsChanged();
		}

		private void OnItemsChanged()
		{
			_owner.Relay(_owner, new PropertyChangedEventArgs("Items"));
		}
	}
}
