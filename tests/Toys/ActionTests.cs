/*
 * Checks how Toys.Action runs and cancels, using one subclass that records its ReportProgress
 * results and one that throws CancelException. ActionManager.CurrentAction is checked during the
 * run and after it ends.
 */
using Xunit;
using Zaltenor.Toys;

namespace Zaltenor.Tests.Toys
{
	public class ActionTests
	{
		/// <summary>Reports, runs the nested work, reports again and keeps what the reports returned.</summary>
		private class ReportingAction : Action
		{
			/// <summary>
			/// Work run between the two reports, such as a nested action's Run or a stop request.
			/// </summary>
			public System.Action Inner;
			public bool FirstReport, SecondReport, Finished;

			public ReportingAction(bool onlySingle) : base("test")
			{
				OnlySingle = onlySingle;
				CanBeCanceled = true;
			}

			protected override void DoWork()
			{
				FirstReport = ReportProgress();
				Inner?.Invoke();
				SecondReport = ReportProgress();
				Finished = true;
			}
		}

		private class CancelingAction : Action
		{
			protected override void DoWork()
			{
				throw new CancelException();
			}
		}

		[Fact]
		public void OnlySingle_NewRunCancelsRunningOneOfSameType()
		{
			// Both actions are OnlySingle and of the same type. Running the inner one inside the
			// outer's DoWork cancels the outer, so its first report is true and its second is
			// false, while the inner action finishes.
			var inner = new ReportingAction(true);
			var outer = new ReportingAction(true) { Inner = () => inner.Run() };

			outer.Run();

			Assert.True(inner.Finished && inner.SecondReport && !inner.Canceled);
			Assert.True(outer.FirstReport);
			Assert.False(outer.SecondReport);
			Assert.True(outer.Canceled);
			Assert.Null(ActionManager.CurrentAction);
		}

		[Fact]
		public void StopCurrent_MakesNextReportFalse_CancelExceptionEndsRunAsCanceled()
		{
			var action = new ReportingAction(false);
			Action current = null;
			// Records which action is current, then stops it, so the action's next report returns
			// false.
			action.Inner = () => { current = ActionManager.CurrentAction; ActionManager.StopCurrent(); };

			action.Run();

			Assert.Same(action, current);
			Assert.True(action.FirstReport);
			Assert.False(action.SecondReport);
			Assert.True(action.Canceled && !action.Started);

			// A CancelException thrown from DoWork does not escape Run; the action just ends as
			// canceled.
			var canceling = new CancelingAction();
			canceling.Run();
			Assert.True(canceling.Canceled);
		}
	}
}
