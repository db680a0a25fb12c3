/*
 * Sends text written through this TextWriter to a WPF TextBox, appending each piece and scrolling
 * to the end.
 */
using System.Text;
using System.Windows.Controls;

namespace SOLRIFEN.Dataness.Generator.ConsoleWriters;

internal class ConsoleToTextboxWriter : TextWriter
{
	private TextBox output;
	public override Encoding Encoding => Encoding.ASCII;

	public ConsoleToTextboxWriter(TextBox tb)
	{
		output = tb;
	}

	public override void Write(char value)
	{
		WriteToTextbox(value.ToString());
	}

	public override void Write(string? value)
	{
		if (value == null)
		{
			return;
		}
		WriteToTextbox(value);
	}

	public override void Write(StringBuilder? value)
	{
		if (value == null)
		{
			return;
		}
		WriteToTextbox(value.ToString());
	}

	private void WriteToTextbox(string value)
	{
		// Invoke runs the update on the TextBox's UI thread and waits, so writers on other threads
		// can call this.
		output.Dispatcher.Invoke(() =>
		{
			output.Text += value;
			output.ScrollToEnd();
		});
	}
}
