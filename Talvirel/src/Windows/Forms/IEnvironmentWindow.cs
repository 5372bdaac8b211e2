namespace Talvirel.Windows.Forms
{
  /// <summary>
  /// The host window's status text and progress, as RssFeedDataAdaptor reports to them. Either may
  /// be null.
  /// </summary>
  public interface IEnvironmentWindow
  {
    IStatusTextWindow Status { get; }

    IProgressBarWindow Progress { get; }
  }

  public interface IStatusTextWindow
  {
    void SetStatusText(string text);
  }

  public interface IProgressBarWindow
  {
    /// <summary>
    /// Shows the bar with its range.
    /// </summary>
    void Init(int min, int max);

    int Value { get; set; }
  }
}
