/*
 * Test support that gives each test a new folder under the temp path as the process's working
 * directory and restores the old one on Dispose. Because the working directory belongs to the
 * whole process, the assembly runs its tests one at a time. FormTest reads private fields and
 * calls private methods by reflection, answers modal dialogs from a timer, and pumps the message
 * loop until a condition holds. Loopback serves HTTP on a free local port and records each request
 * body before the test's handler answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talvirel.Tests
{
	/// <summary>
	/// Reaches the private parts of the forms, answers their modal dialogs, and keeps each test's
	/// files in a folder of its own as the working directory.
	/// </summary>
	public abstract class FormTest : IDisposable
	{
		/// <summary>
		/// This includes Public, so Get and Call also find public instance members.
		/// </summary>
		private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		/// <summary>
		/// This is captured while the test object is built, before the constructor body changes the
		/// directory.
		/// </summary>
		private string _previous = Directory.GetCurrentDirectory();
		protected string Folder = Path.Combine(Path.GetTempPath(), "talvirel-" + Guid.NewGuid().ToString("N"));

		protected FormTest()
		{
			Directory.CreateDirectory(Folder);
			Directory.SetCurrentDirectory(Folder);
		}

		public virtual void Dispose()
		{
			Directory.SetCurrentDirectory(_previous);
		}

		internal static T Get<T>(object target, string name)
		{
			// Private fields of a base class are not returned through the derived type, so each
			// base type is searched in turn.
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, Private);
				if (field != null)
					return (T)field.GetValue(target);
			}
			throw new MissingFieldException(name);
		}

		internal static object Call(object target, string name, params object[] args)
		{
			// The overload is chosen by the runtime types of the arguments, so every argument must
			// be non-null.
			return target.GetType().GetMethod(name, Private, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(target, args);
		}

		/// <summary>
		/// Answers the next dialog of type T from a timer that runs inside its modal loop.
		/// </summary>
		internal static void WhenShown<T>(Action<T> answer) where T : Form
		{
			// This must be called before the code that opens the dialog, because ShowDialog
			// blocks. The Forms timer ticks on the UI thread inside the modal loop, checks every
			// 100 ms, and stops before it answers, so the answer runs only once.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form is T && form.Visible && form.Modal)
					{
						timer.Stop();
						answer((T)form);
						return;
					}
				}
			};
			timer.Start();
		}

		internal static void Pump()
		{
			// Five rounds with a 20 ms sleep each give about 100 ms of message processing for each
			// call.
			for (int i = 0; i < 5; i++)
			{
				Application.DoEvents();
				// Mono's DoEvents raises no Idle, which the message loop would.
				Application.RaiseIdle(EventArgs.Empty);
				Thread.Sleep(20);
			}
		}

		internal static void WaitFor(Func<bool> condition)
		{
			// The loop pumps up to 100 times, then the assertion fails the test if the condition
			// still does not hold.
			for (int i = 0; i < 100 && !condition(); i++)
				Pump();
			Assert.True(condition());
		}

		/// <summary>
		/// The file's text, or empty while it is missing or still being written.
		/// </summary>
		internal static string Read(string path)
		{
			try
			{
				return File.ReadAllText(path);
			}
			catch (IOException)
			{
				// FileNotFoundException derives from IOException, so a missing file also gives an
				// empty string.
				return string.Empty;
			}
		}

		internal string Write(string name, string text)
		{
			string path = Path.Combine(Folder, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// The feed has three items. The third has no category, and the pubDates mix GMT with a
		/// +0100 offset.
		/// </summary>
		internal const string Feed = @"<?xml version=""1.0""?>
<rss version=""2.0""><channel><title>Loop Feed</title><link>http://127.0.0.1/</link><description>Test</description>
<item><title>First</title><link>http://127.0.0.1/1</link><description>One</description><pubDate>Mon, 14 Dec 2026 10:00:00 GMT</pubDate><category>news</category></item>
<item><title>Second</title><link>http://127.0.0.1/2</link><description>Two</description><pubDate>Mon, 14 Dec 2026 11:30:00 +0100</pubDate><category>tech</category></item>
<item><title>Third</title><link>http://127.0.0.1/3</link><description>Three</description><pubDate>Tue, 15 Dec 2026 09:00:00 GMT</pubDate></item>
</channel></rss>";
	}

	/// <summary>
	/// An HTTP server on a free loopback port; each request is handed to the test's handler.
	/// </summary>
	internal sealed class Loopback : IDisposable
	{
		private HttpListener _listener = new HttpListener();
		public readonly string Url;
		public readonly List<string> Bodies = new List<string>();

		public Loopback(Action<HttpListenerContext> handle, AuthenticationSchemes schemes = AuthenticationSchemes.Anonymous)
		{
			// Port 0 lets the system pick a free port, and the probe is stopped so that
			// HttpListener can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();

			_listener.Prefixes.Add(Url);
			_listener.AuthenticationSchemes = schemes;
			_listener.Start();
			new Thread(delegate ()
			{
				try
				{
					while (true)
					{
						// GetContext blocks until a request arrives. Closing the listener in
						// Dispose makes it throw, which ends the thread through the empty catch.
						HttpListenerContext context = _listener.GetContext();
						// The body is recorded under the lock before the handler runs, so it is
						// already in Bodies once the response has been sent.
						using (StreamReader reader = new StreamReader(context.Request.InputStream))
							lock (Bodies) Bodies.Add(reader.ReadToEnd());
						handle(context);
						// The response is closed after the handler returns, so a handler only
						// writes, for example through Answer.
						context.Response.Close();
					}
				}
				catch (Exception)
				{
				}
			}) { IsBackground = true }.Start();
		}

		public static void Answer(HttpListenerContext context, string text)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
