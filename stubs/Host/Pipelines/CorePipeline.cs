// Stand-in for the CMS host's pipelines: the processors of a pipeline are the '|'-separated types
// that the <pipelines> section of web.config names for it, each with a Process(args) method.
using System;
using Sitecore.Configuration;

namespace Sitecore.Pipelines
{
    public class PipelineArgs
    {
    }

    public static class CorePipeline
    {
        public static void Run(string pipelineName, PipelineArgs args)
        {
            foreach (string type in (Settings.Read("pipelines", pipelineName) ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                object processor = Activator.CreateInstance(Type.GetType(type.Trim(), true));
                processor.GetType().GetMethod("Process").Invoke(processor, new object[] { args });
            }
        }
    }
}
