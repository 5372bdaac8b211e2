/*
 * Lets any control accept dragged links. The constructor turns on AllowDrop and hooks DragEnter
 * and DragDrop. The enter handler offers a link effect only for data carrying a
 * "UniformResourceLocator" format. The drop handler turns the dropped text into a Uri and passes
 * it to the UrlDragDrop delegate.
 */
namespace Talvirel.Windows.Forms
{
  using System;
  using System.Diagnostics;	

  using System.Windows.Forms;

  public class TreeViewDragDropHyperlink
  {
    public class UrlDragDropEventArgs : EventArgs
    {
      private Uri _uri;

      public UrlDragDropEventArgs(Uri uri)
      {
        _uri  = uri;
      }

      public Uri Uri
      {
        get
        {
          return _uri;
        }
      }
    }

    public delegate void UrlDragDropDelegate(object sender, UrlDragDropEventArgs e);

    /// <summary>
    /// A public delegate field rather than an event, so assigning it replaces any handler set
    /// before.
    /// </summary>
    public UrlDragDropDelegate UrlDragDrop;

    public TreeViewDragDropHyperlink(Control control)
    {
      control.AllowDrop = true;
      control.DragEnter += new DragEventHandler(OnDragEnter);
      control.DragDrop  += new DragEventHandler(OnDragDrop);
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetData("UniformResourceLocator", true) != null)
      {
        e.Effect = DragDropEffects.Link;
      }
      else 
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void OnDragDrop(object sender, DragEventArgs e)
    {
      try
      {
        string arg     = e.Data.GetData(typeof(string)) as string;
        string[] strs  = arg.Split('\n');
        
        if (strs.Length > 1) 
        {
          arg = strs[0];
        }

        if (UrlDragDrop != null) 
        {
          UrlDragDrop(this, new UrlDragDropEventArgs(new Uri(arg)));
        }
      }
      catch (Exception exc)
      {
        // Missing text, or text that is not an absolute URI, throws above; the drop is then only
        // traced and no handler runs.
        System.Diagnostics.Trace.WriteLine(exc.Message);
      }
    }
  }
}
