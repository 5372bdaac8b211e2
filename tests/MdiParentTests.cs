using System;
using System.Reflection;
using System.Windows.Forms;
using Talvirel.Windows.Forms;
using Xunit;
using Action = Talvirel.Windows.Forms.Actions.Action;

namespace Talvirel.Tests
{
	public class MdiParentTests
	{
		internal static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		private static MenuItem[] ToArray(Menu.MenuItemCollection items)
		{
			MenuItem[] array = new MenuItem[items.Count];
			items.CopyTo(array, 0);
			return array;
		}

		[Fact]
		public void StartJoinsMenusAndActions()
		{
			using (MdiParent form = new MdiParent())
			{
				form.Show();
				Application.DoEvents();

				Assert.Equal(new[] { "&File", "&View", "&Window", "&Help" }, Array.ConvertAll(ToArray(form.Menu.MenuItems), m => m.Text));
				Assert.False(Field<MenuItem>(form, "_mnuFileSave").Enabled);
				Assert.False(Field<ToolBarButton>(form, "_tbRefresh").Enabled);
				Assert.Equal(2, Field<MenuItem>(form, "_mnuFileNew").MenuItems.Count);
			}
		}
	}
}
