using System;
using System.Windows;

/// <summary>
/// Raises Handler with itself as sender; does nothing when nobody has subscribed.
/// </summary>
class UserEvent
{
	public event EventHandler Handler;

	public void Trigger()
	{
		if (Handler != null)
		{
			Handler(this, EventArgs.Empty);
		}
	}
}
