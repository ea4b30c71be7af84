/*
 * Runs a subclass's work once per CoreLoop frame until completed is true, then unregisters the
 * task and raises OnTaskCompleted.
 */
using UnityEngine;

namespace Core {
	public abstract class AsyncTask : IUpdatable
	{
		public delegate void OnTaskCompletedDelegate (AsyncTask task);
		public OnTaskCompletedDelegate OnTaskCompleted;
		private CoreLoop.IActiveEntity taskActiveEntity;

		protected AsyncTask ()
		{
			taskActiveEntity = CoreLoop.main.Register (this);
		}

		public void DoUpdate ()
		{
			DoTask ();

			if (completed) {
				// The task is removed from the loop before the callback runs, so a handler never
				// sees it updated again.
				taskActiveEntity.Stop ();
				if (OnTaskCompleted != null)
					OnTaskCompleted (this);
			}
		}

		protected abstract void DoTask();
		protected abstract bool completed { get; }
	}
}
