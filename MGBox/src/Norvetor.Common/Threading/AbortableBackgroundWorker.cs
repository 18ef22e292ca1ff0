using System.ComponentModel;
using System.Threading;

namespace Norvetor.Common.Threading
{
	/// <summary>
	/// A BackgroundWorker whose work can be aborted.
	/// </summary>
	internal class AbortableBackgroundWorker : BackgroundWorker
	{
		private Thread workerThread;

		internal void Abort()
		{
			if (workerThread != null)
			{
				workerThread.Abort();
				workerThread = null;
			}
		}

		protected override void OnDoWork(DoWorkEventArgs e)
		{
			workerThread = Thread.CurrentThread;
			try
			{
				base.OnDoWork(e);
			}
			catch (ThreadAbortException)
			{
				e.Cancel = true;
				Thread.ResetAbort();
			}
			finally
			{
				workerThread = null;
			}
		}
	}
}
