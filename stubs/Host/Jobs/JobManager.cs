// Stand-in for the CMS host's job manager: a job runs the named method of its object on a
// worker thread.
using System;
using System.Threading;
using Sitecore.SecurityModel;

namespace Sitecore.Jobs
{
    public class JobOptions
    {
        /// <summary>
        /// The category and siteName arguments are ignored here, while the host runs the job in the
        /// context of the named site.
        /// </summary>
        public JobOptions(string jobName, string category, string siteName, object obj, string methodName)
        {
            JobName = jobName;
            Object = obj;
            MethodName = methodName;
            EnableSecurity = true;
        }

        public string JobName { get; private set; }
        public object Object { get; private set; }
        public string MethodName { get; private set; }
        public bool EnableSecurity { get; set; }
        public TimeSpan AfterLife { get; set; }
        public bool WriteToLog { get; set; }
    }

    public class Job
    {
        private readonly Thread thread;

        internal Job(JobOptions options)
        {
            Options = options;
            thread = new Thread(Run) { IsBackground = true, Name = options.JobName };
        }

        public JobOptions Options { get; private set; }

        internal void Start()
        {
            thread.Start();
        }

        public void Wait()
        {
            thread.Join();
        }

        private void Run()
        {
            try
            {
                using (Options.EnableSecurity ? null : new SecurityDisabler())
                {
                    Options.Object.GetType().GetMethod(Options.MethodName).Invoke(Options.Object, null);
                }
            }
            catch (Exception ex)
            {
                if (Options.WriteToLog)
                    Diagnostics.Log.Error("Job " + Options.JobName + " failed", ex, this);
            }
        }
    }

    public static class JobManager
    {
        public static Job Start(JobOptions options)
        {
            var job = new Job(options);
            job.Start();
            return job;
        }
    }
}
