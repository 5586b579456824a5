using System;
using System.Windows.Forms;

namespace Zaltenor.Toys
{
	/// <summary>
	/// Message boxes over the main form; the optional second text is the caption (default: the product name). In Context.ConsoleMode nothing is shown: the text goes to
	/// the console and a question gets its first button as the answer.
	/// </summary>
	public static class NotifyBox
	{
		public static void ShowError(string text)
		{
			ShowMessage(Application.ProductName, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ShowError(string text, string caption)
		{
			ShowMessage(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ShowWarning(string text)
		{
			ShowMessage(Application.ProductName, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void ShowWarning(string text, string caption)
		{
			ShowMessage(caption, text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void ShowInfo(string text)
		{
			ShowMessage(Application.ProductName, text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static DialogResult ShowQuestion(string text, MessageBoxButtons buttons)
		{
			return ShowMessage(Application.ProductName, text, buttons, MessageBoxIcon.Question);
		}

		public static DialogResult ShowQuestion(string text, string caption, MessageBoxButtons buttons)
		{
			return ShowMessage(caption, text, buttons, MessageBoxIcon.Question);
		}

		public static DialogResult ShowMessage(string caption, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			if (Context.ConsoleMode)
			{
				DialogResult answer = _FirstButton(buttons);
				string title = caption == Application.ProductName ? "" : caption + ": ";
				Console.WriteLine("[" + icon + "] " + title + text + (buttons == MessageBoxButtons.OK ? "" : " -> " + answer));
				return answer;
			}

			// The main form owns the box only on its own thread.
			Form owner = Context.MainForm;
			if (owner != null && (owner.IsDisposed || owner.InvokeRequired))
				owner = null;
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}

		private static DialogResult _FirstButton(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.YesNo:
				case MessageBoxButtons.YesNoCancel:
					return DialogResult.Yes;
				case MessageBoxButtons.RetryCancel:
					return DialogResult.Retry;
				case MessageBoxButtons.AbortRetryIgnore:
					return DialogResult.Abort;
				default:
					return DialogResult.OK;
			}
		}
	}
}
