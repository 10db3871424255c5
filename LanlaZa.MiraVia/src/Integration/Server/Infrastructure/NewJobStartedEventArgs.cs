/*
 * Carries a non-blank string to new-job listeners; JobManager passes the job's export path here.
 */
namespace LanlaZa.MiraVia.Integration.Server.Infrastructure
{
	public class NewJobStartedEventArgs : EventArgs
	{
		public string JobName { get; }

		public NewJobStartedEventArgs(string jobName)
		{
			if (string.IsNullOrWhiteSpace(jobName))
			{
				throw new ArgumentNullException(nameof(jobName));
			}

			JobName = jobName;
		}
	}
}
